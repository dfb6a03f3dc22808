/*
 * Declares an interface with no members, so implementing it requires nothing.
 */
namespace WorldBuilder.Plugins.Themes
{
    public interface IUIThemeLoader
    {
    }
}
