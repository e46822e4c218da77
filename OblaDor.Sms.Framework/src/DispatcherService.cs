/*
 * Global slot for a WPF Dispatcher, null until some caller assigns it.
 */
using System.Windows.Threading;

namespace OblaDor.Sms.Framework
{
	public static class DispatcherService
	{
		public static Dispatcher Dispatcher { get; set; }
	}
}
