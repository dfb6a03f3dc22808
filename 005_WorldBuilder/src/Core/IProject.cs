/*
 * Exposes a project's settings system as its only member.
 */
using WorldBuilder.Settings;

namespace WorldBuilder.Core
{
    public interface IProject
    {
        ISettingsSystem ProjectSettings { get; }
    }
}
