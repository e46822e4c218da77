using CalbeVo.Diagnostic;

namespace OblaDor.Sms.Framework
{
	/// <summary>
	/// The log of the SMS components.
	/// </summary>
	public interface ISmsLogManager : ILogManager
	{
	}
}
