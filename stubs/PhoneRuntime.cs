// Stand-in for the Windows Phone runtime that hosts the agent: only what ScheduledAgent calls,
// plus the host's part of running an agent.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledTask
    {
        protected ScheduledTask(string name) => Name = name;
        public string Name { get; }
    }

    public class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name) { }
    }

    public static class ScheduledActionService
    {
        internal static readonly Dictionary<string, TimeSpan?> Asked = new();
        /// <summary>
        /// The phone's service launches the named task after the delay; this stub only records it,
        /// and Run returns it as the delay to wait.
        /// </summary>
        public static void LaunchForTest(string name, TimeSpan delay) => Asked[name] = delay;
    }

    public abstract class ScheduledTaskAgent
    {
        private ScheduledTask task;
        private TimeSpan? launch;

        protected abstract void OnInvoke(ScheduledTask task);
        protected void NotifyComplete() => launch = ScheduledActionService.Asked.GetValueOrDefault(task.Name);

        // The host's entry, which the real API does not have: runs the agent once for the task and
        // returns the delay it asked for with LaunchForTest before NotifyComplete, or null.
        public static TimeSpan? Run(ScheduledTaskAgent agent, ScheduledTask task)
        {
            while (Deployment.Current.Dispatcher.TryDequeue(out var queued))
            {
                queued();
            }
            ScheduledActionService.Asked.Remove(task.Name);
            agent.task = task;
            try
            {
                agent.OnInvoke(task);
            }
            catch (Exception e)
            {
                var args = new ApplicationUnhandledExceptionEventArgs(e);
                Application.Current.Raise(args);
                if (!args.Handled)
                {
                    Console.Error.WriteLine("Agent failed: " + e);
                }
            }
            return agent.launch;
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ShellToast
    {
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// Writes a console line where the phone would show a toast notification.
        /// </summary>
        public void Show() => Console.WriteLine($"Toast: {Title}: {Content}");
    }
}

namespace System.IO.IsolatedStorage
{
    // The app's one in-process key/value store.
    public class IsolatedStorageSettings : Dictionary<string, object>
    {
        public static IsolatedStorageSettings ApplicationSettings { get; } = new();
        public bool Contains(string key) => ContainsKey(key);
    }
}

namespace System.Windows
{
    public class Dispatcher : Queue<Action>
    {
        /// <summary>
        /// Queues the action until the next Run drains it, rather than running it on a UI thread.
        /// </summary>
        public void BeginInvoke(Action action) => Enqueue(action);
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new();
        public Dispatcher Dispatcher { get; } = new();
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception e) => ExceptionObject = e;
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public static Application Current { get; } = new();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        internal void Raise(ApplicationUnhandledExceptionEventArgs e) => UnhandledException?.Invoke(this, e);
    }
}
