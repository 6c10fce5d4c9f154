/*
 * Parameterless delegate type of I1107's ModeCPasswordIncorrect event.
 */
namespace Shared.Connection
{
    public delegate void ModeCPasswordIncorrectHandler();
}
