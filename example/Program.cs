// Example that does the phone's part: stores the task items given as arguments
// ("list|content|note|minutes from now[|done]") under "TaskList", then runs ScheduledAgent
// as the scheduler does, again after each delay it asks for. Stop it with Ctrl+C.
using System.Globalization;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Scheduler;
using ScheduledTaskAgent2;

var now = DateTime.Now;
if (args.Length > 0)
{
    IsolatedStorageSettings.ApplicationSettings["TaskList"] = args.Select(a => a.Split('|')).GroupBy(f => f[0])
        .Select(g => new TaskListInfo
        {
            Header = g.Key,
            Items = g.Select(f => new TaskIteminfo
            {
                Content = f[1],
                Note = f[2],
                date = now.AddMinutes(double.Parse(f[3], CultureInfo.InvariantCulture)),
                IsFinish = f.Length > 4 && f[4] == "done"
            }).ToList()
        }).ToList();
}
var task = new PeriodicTask("ScheduledTaskAgent2");
TimeSpan? delay;
while ((delay = ScheduledTaskAgent.Run(new ScheduledAgent(), task)) != null)
{
    Thread.Sleep(delay.Value);
}
