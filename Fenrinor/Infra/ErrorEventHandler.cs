/*
 * Declares the handler signature that receives a sender and ErrorEventArgs.
 */
namespace Fenrinor.Infra
{
    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
}
