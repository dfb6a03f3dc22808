/*
 * Declares a member-less interface; a class can implement it without adding code.
 */
namespace WorldBuilder.Plugins.UI
{
    public interface IMenu
    {
    }
}
