using System;
using Daltavio.Processes;

namespace WorldBuilder.Publishing
{
    /// <summary>
    /// A plugin that publishes exports to a service: it makes and edits targets of its own target
    /// class and gives the process that publishes an export to one of them.
    /// </summary>
    public interface IPublishingPlugin
    {
        string PluginName { get; }

        /// <summary>
        /// The PublishingTarget subclass of this plugin's targets.
        /// </summary>
        Type PublishingTargetType { get; }

        PublishingTarget CreatePublishingTarget(string name);

        void OpenEditPublishingTarget(PublishingTarget publishingTarget);

        Process CreatePublishProcess(Export export, PublishingTarget publishingTarget);
    }
}
