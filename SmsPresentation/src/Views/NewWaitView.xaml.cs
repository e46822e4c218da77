/*
 * Window showing a progress message that can be set at construction or later from any thread.
 */
using System.Windows;

namespace OblaDor.Sms.Presentation.Views
{
	/// <summary>
	/// Interaction logic for NewWaitView.xaml
	/// </summary>
	public partial class NewWaitView : Window
	{
		#region Constructors	
		public NewWaitView()
		{
			this.InitializeComponent();
		}

		public NewWaitView(string txt)
		{
			this.InitializeComponent();
			this.SetProgressionText( txt);
		}
		#endregion

		public void SetProgressionText(string txt)
		{
			// The text update is queued asynchronously on the window's UI thread, so worker
			// threads can call this without blocking.
			this.Dispatcher.BeginInvoke(new System.Action(() =>
			   {
				   this.tbProgression.Text = txt;
			   }));
		}
	}
}
