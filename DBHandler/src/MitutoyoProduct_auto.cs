/*
 * Raises PropertyChanged for the named property whenever a handler is attached; the product's
 * setters call it only after their value has actually changed.
 */
using System;
using System.Windows;
using System.Data.Linq;
using System.ComponentModel;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler {
	public partial class MitutoyoProduct : INotifyPropertyChanged {
		protected void SendPropertyChanged(String propertyName) {
			if(PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#region Interface: INotifyPropertyChange
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion //Interface: INotifyPropertyChange
	}
}
