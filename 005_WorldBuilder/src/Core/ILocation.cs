/*
 * Exposes a location's name and logic path, both read-only.
 */
namespace WorldBuilder.Core
{
    public interface ILocation
    {
        string Name { get; }
        string LogicPath { get; }
    }
}
