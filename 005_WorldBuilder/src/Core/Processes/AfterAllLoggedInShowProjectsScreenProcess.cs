/*
 * Waits five seconds, then gathers the ILogin plugins from the scene's ReferenceProvider. It then
 * waits until the exclusive plugin reports being logged in, or, when none is found, until each
 * plugin in turn does. After another 1.5 seconds it shows the projects screen.
 */
using Daltavio.Processes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WorldBuilder.Plugins;
using WorldBuilder.UI;

namespace WorldBuilder.Core.Processes
{
    public class AfterAllLoggedInShowProjectsScreenProcess : Process
    {
        public AfterAllLoggedInShowProjectsScreenProcess() : base("After All Logged In Show Projects Screen")
        {

        }

        protected override IEnumerator ProcessFunc()
        {
            yield return new WaitForSeconds(5);

            List<ILogin> loginPlugins = UnityEngine.Object.FindObjectOfType<ReferenceProvider>().PluginProvider.GetPlugins<ILogin>();

            var exlusivePlugin = ExlusiveLoginHelper.FindExclusivePlugin(loginPlugins);
            if (exlusivePlugin != null)
            {
                yield return new WaitUntil(() => exlusivePlugin.IsLoggedIn);
            }
            else
            {
                // Waiting on the plugins one after another still finishes only once all are logged
                // in, so one plugin that never logs in keeps the projects screen hidden.
                foreach (var plugin in loginPlugins)
                {
                    yield return new WaitUntil(() => plugin.IsLoggedIn);
                }
            }

            yield return new WaitForSeconds(1.5f);

            UnityEngine.Object.FindObjectOfType<UIProjectsScreenController>().Show(false);
        }
    }
}
