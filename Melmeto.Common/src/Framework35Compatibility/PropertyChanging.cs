using System;

namespace Melmeto.Common.Framework35Compatibility
{
	/// <summary>
	/// Notifies clients that a property value is about to change (the same contract as
	/// System.ComponentModel.INotifyPropertyChanging of .NET 3.5).
	/// </summary>
	public interface INotifyPropertyChanging
	{
		event PropertyChangingEventHandler PropertyChanging;
	}

	public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);

	/// <summary>
	/// Names the property that is about to change.
	/// </summary>
	public class PropertyChangingEventArgs : EventArgs
	{
		private readonly string m_PropertyName;

		public PropertyChangingEventArgs(string propertyName)
		{
			m_PropertyName = propertyName;
		}

		public virtual string PropertyName
		{
			get { return m_PropertyName; }
		}
	}
}
