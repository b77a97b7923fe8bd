/*
 * An empty class Lang inside a namespace of the same name.
 */
namespace Lang
{
    public class Lang
    {
    }
}
