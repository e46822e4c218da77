/*
 * Holds a resource's cabinet id and its created and updated timestamps, and raises PropertyChanged
 * when either timestamp is set. The two-argument Set derives the property name from the calling
 * setter's stack frame.
 */
using System.ComponentModel;
using System;


namespace Cyvelix.WebApi.Client.Resources
{
	public class BaseResource : IBaseResource, INotifyPropertyChanged
	{
		private DateTime _createdAt;
		private DateTime? _updatedAt;

		/// <summary>
		/// Copies through the properties, so the two timestamps raise change events but CabinetId
		/// does not.
		/// </summary>
		protected void Copy(BaseResource clone)
		{
			CreatedAt = clone.CreatedAt;
			UpdatedAt = clone.UpdatedAt;
			CabinetId = clone.CabinetId;
		}

		public int CabinetId { get; set; }

		public DateTime CreatedAt
		{
			set
			{
				Set(ref _createdAt, value);
			}
			get
			{
				return _createdAt;
			}
		}
		public DateTime? UpdatedAt
		{
			set
			{
				Set(ref _updatedAt, value);
			}
			get
			{
				return _updatedAt;
			}
		}

		/// <summary>
		/// Falls back to CreatedAt while UpdatedAt is null.
		/// </summary>
		public DateTime LastChangeAt
		{
			get
			{
				return UpdatedAt ?? CreatedAt;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void Set<T>(ref T property, T value, string propertyName)
		{
			property = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void Set<T>(ref T property, T value)
		{
			property = value;
			// Any exception here is swallowed, including one thrown by a PropertyChanged handler.
			try
			{
				// Frame 1 is the calling setter, so set_UpdatedAt yields the name "UpdatedAt".
				var frame = new System.Diagnostics.StackTrace().GetFrames()[1];
				var method = frame.GetMethod();

				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(method.Name.Replace("set_", "")));
			}
			catch
			{
				// do nothing
			}
		}
	}
}
