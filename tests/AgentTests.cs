/*
 * Runs ScheduledAgent through the stub host with a task list stored under "TaskList", then checks
 * the toasts written to standard output and the delay the agent asks for. The settings and console
 * are process-wide, so each test sets "TaskList" before running.
 */
using System.IO.IsolatedStorage;
using Microsoft.Phone.Scheduler;
using ScheduledTaskAgent2;

// One class, so that the tests, which share the settings and standard output, don't run in parallel.
public class AgentTests
{
    private static (string Toasts, TimeSpan? Delay) RunAgent()
    {
        var console = Console.Out;
        var output = new StringWriter();
        // Captures the toast lines that Show writes to standard output, then restores the previous
        // writer.
        Console.SetOut(output);
        var delay = ScheduledTaskAgent.Run(new ScheduledAgent(), new PeriodicTask("agent"));
        Console.SetOut(console);
        return (output.ToString().ReplaceLineEndings("\n"), delay);
    }

    private static TaskIteminfo Item(string content, double minutes, bool finished = false) =>
        new TaskIteminfo { Content = content, Note = "note", date = DateTime.Now.AddMinutes(minutes), IsFinish = finished };

    [Fact]
    public void ToastsUnfinishedTasksDueWithinAMinute()
    {
        IsolatedStorageSettings.ApplicationSettings["TaskList"] = new List<TaskListInfo>
        {
            new TaskListInfo { Header = "Home", Items = new() { Item("Soon", 0.5), Item("Done", 0, true), Item("Later", 5) } },
            new TaskListInfo { Header = "Work", Items = new() { Item("Past", -5), Item("Just past", -0.5) } },
        };
        // Soon (30 s ahead) and Just past (30 s ago) are unfinished and within a minute. Done is
        // finished, and Later and Past are five minutes away, so only those two are toasted, in
        // list order.
        Assert.Equal(("Toast: Soon: note\nToast: Just past: note\n", TimeSpan.FromSeconds(30)), RunAgent());
        // A task already toasted is not toasted again on the next run.
        Assert.Equal(("", TimeSpan.FromSeconds(30)), RunAgent());
    }

    [Fact]
    public void MissingOrNullTaskListToastsNothingAndRunsAgain()
    {
        IsolatedStorageSettings.ApplicationSettings.Remove("TaskList");
        Assert.Equal(("", TimeSpan.FromSeconds(30)), RunAgent());
        IsolatedStorageSettings.ApplicationSettings["TaskList"] = null;
        Assert.Equal(("", TimeSpan.FromSeconds(30)), RunAgent());
    }
}
