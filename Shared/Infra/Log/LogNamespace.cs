// Declares the namespace Shared.Infra.Log, which 010 UtDataItem.cs names in a using; no type of it is used.
namespace Shared.Infra.Log
{
}
