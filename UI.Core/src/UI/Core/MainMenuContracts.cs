using System.Windows;
using System.Windows.Controls;

namespace UI.Core
{
    /// <summary>
    /// The main window as MainMenuImplementation uses it.
    /// </summary>
    public interface IMainMenu
    {
        Window Window { get; }

        /// <summary>The menu bar that takes the client's menu groups.</summary>
        Menu Menu { get; }

        /// <summary>Help > cable schemas, enabled only when the client has any.</summary>
        MenuItem CableSchemas { get; }
    }

    /// <summary>
    /// Where a long job reports its progress; the calls may come from any thread.
    /// </summary>
    public interface IProgressContext
    {
        void UpdateStatus(string status);

        /// <summary>Progress in percent, 0 to 100.</summary>
        void UpdateProgress(double progress);

        /// <summary>The job has ended; the context closes.</summary>
        void Finish();
    }

    /// <summary>
    /// A job that reports through the context it is given.
    /// </summary>
    public delegate void ProgressWorkerDelegate(IProgressContext progressContext);
}
