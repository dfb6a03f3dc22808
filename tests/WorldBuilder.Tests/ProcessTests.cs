/*
 * Drives the Process framework through a test subclass that logs a start line, yields one step,
 * logs an end line and can mark itself Failed. Run subscribes to onFinished before Start so the
 * final status is caught, then pumps TestScene frames until it arrives and checks that it matches
 * Status. The tests check that a ContainerProcess orders its children by dependency and stops on a
 * failure.
 */
using System.Collections;
using System.Collections.Generic;
using Daltavio.Processes;
using Xunit;

public class ProcessTests
{
    class Step : Process
    {
        readonly List<string> m_Log;
        readonly bool m_Fails;

        public Step(string name, List<string> log, bool fails = false) : base(name) { m_Log = log; m_Fails = fails; }

        protected override IEnumerator ProcessFunc()
        {
            m_Log.Add("start " + Name);
            // Yielding once puts start and end in separate steps, so two children running at the
            // same time would show up interleaved in the log.
            yield return null;
            m_Log.Add("end " + Name);
            if (m_Fails)
                m_Status = ProcessStatus.Failed;
        }
    }

    static Process.ProcessStatus Run(Process process)
    {
        Process.ProcessStatus? result = null;
        process.onFinished += status => result = status;
        process.Start();
        TestScene.RunUntil(() => result != null);
        Assert.Equal(result, process.Status);
        return result.Value;
    }

    [Fact]
    public void ContainerRunsChildrenInDependencyOrderAndSucceedsWhenAllDo()
    {
        var log = new List<string>();
        var container = new ContainerProcess("all");
        var first = new Step("first", log);
        var second = new Step("second", log);
        // second is added before first but depends on it, so the logged order comes from the
        // dependency and not from the add order.
        container.Add(second, first);
        container.Add(first);

        Assert.Equal(Process.ProcessStatus.SUCCESS, Run(container));
        Assert.Equal(new[] { "start first", "end first", "start second", "end second" }, log);
    }

    [Fact]
    public void ContainerFailsWhenAChildFailsAndItsDependentNeverStarts()
    {
        var log = new List<string>();
        var container = new ContainerProcess("all");
        var failing = new Step("failing", log, fails: true);
        container.Add(failing);
        container.Add(new Step("after", log), failing);

        Assert.Equal(Process.ProcessStatus.Failed, Run(container));
        Assert.DoesNotContain("start after", log);
    }
}
