/*
 * An interface without members: implementing it adds no obligation to a class.
 */
namespace WorldBuilder.Plugins.UI
{
    public interface IUIAnimator
    {
    }
}
