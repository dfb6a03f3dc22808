/*
 * Declares an empty interface, which places no requirements on its implementers.
 */
namespace WorldBuilder.UI
{
    public interface IUICreateProjectScreenController
    {
    }
}
