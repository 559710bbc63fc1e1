/*
 * Declares strLineNar, an internal class that has no members.
 */
namespace Deposit
{
    internal class strLineNar
    {
    }
}
