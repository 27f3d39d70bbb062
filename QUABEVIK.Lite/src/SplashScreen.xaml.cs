/*
 * Splash window that runs a progress work delegate, either inside its constructor or on a new
 * thread. The work reports progress, status and completion back through IProgressContext. Each
 * report is posted to the window's dispatcher at background priority, so the worker thread does
 * not touch the controls directly.
 */
using System;
using System.Threading;
using System.Windows;

using UI.Core;

namespace QUABEVIK
{
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Threading;

	/// <summary>
	/// Логика взаимодействия для SplashScreen.xaml
	/// </summary>
	public partial class SplashScreen : Window, IProgressContext
	{
		private readonly ProgressWorkerDelegate workDelegate;

		public SplashScreen()
			: this(null)
		{
		}

		public SplashScreen(ProgressWorkerDelegate workDelegate)
			: this(workDelegate, false)
		{
		}

		public SplashScreen(ProgressWorkerDelegate workDelegate, 
			bool startInBackground)
		{
			this.workDelegate = workDelegate;

			InitializeComponent();

			// With no delegate no work runs, and the window stays open until Finish or Close is
			// called.
			if (workDelegate != null)
			{
				if (startInBackground)
				{
					// The thread starts before the window is shown, so its reports wait on the
					// dispatcher until ShowDialog starts pumping messages.
					var thread = new Thread(StartWork);
					thread.Start();
				} 
				else
				{
					// In the synchronous case the whole job finishes inside the constructor, so
					// its queued updates apply only once the window is shown.
					StartWork();
				}
			}
		}

		private void StartWork()
		{
			this.workDelegate(this);
		}
		#region IProgressContext Members

		public void UpdateProgress(double progress)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<object>(a =>
				{
					progressBar.SetValue(RangeBase.ValueProperty, progress);
				}), null);
		}

		public void UpdateStatus(string status)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<object>(a =>
				{
					labelStatus.SetValue(ContentProperty, status);
				}), null);
		}

		public void Finish()
		{
			// Posting the close through the dispatcher ends the caller's pending ShowDialog.
			Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<object>(a =>
				{
					Close();
				}), null);
		}

		#endregion
	}
}
