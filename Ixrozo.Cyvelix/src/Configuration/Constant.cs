namespace Ixrozo.Cyvelix.Configuration
{
	/// <summary>
	/// Constants
	/// </summary>
	public class Constant
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public Constant()
		{ 
		}
	}
}
