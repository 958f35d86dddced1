/*
 * Declares a class that has no members.
 */
namespace Commun.Connects.Utils
{
    public class CommunUtils01
    {
    }
}
