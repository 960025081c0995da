/*
 * Maps each row of dbo.SID_Control to an object with an identity SID and six nullable columns:
 * three ints (Next_SID, Read_Lock and Write_Lock) and three strings declared as NVarChar(50). It
 * has no associations and no keys to other tables. Each setter therefore just compares, raises
 * PropertyChanging, writes the field and raises PropertyChanged.
 */
namespace DBHandler {
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SID_Control")]
	public partial class SID_Control : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// A single empty-named argument is shared by all PropertyChanging events.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		/// <summary>
		/// Nullable because the column is a nullable Int; null stands for a NULL column value.
		/// </summary>
		private System.Nullable<int> _Next_SID;
		
		private string _SID_Name;
		
		private string _Table_Name;
		
		private System.Nullable<int> _Read_Lock;
		
		private System.Nullable<int> _Write_Lock;
		
		private string _Lock_User;
		
		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		#endregion
		
		/// <summary>
		/// No EntityRef fields exist here, so the constructor only runs the OnCreated hook.
		/// </summary>
		public SID_Control()
		{
			OnCreated();
		}
		
		/// <summary>
		/// The database assigns this identity, and it is read back into the object after insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SID
		{
			get
			{
				return this._SID;
			}
			set
			{
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Next_SID", DbType="Int")]
		public System.Nullable<int> Next_SID
		{
			get
			{
				return this._Next_SID;
			}
			set
			{
				// The comparison on Nullable<int> is lifted. Null to null counts as equal and
				// raises nothing, while null to 0 counts as a change.
				if ((this._Next_SID != value))
				{
					this.SendPropertyChanging();
					this._Next_SID = value;
					this.SendPropertyChanged("Next_SID");
				}
			}
		}
		
		/// <summary>
		/// NVarChar(50) describes the column only; this setter does not check string length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SID_Name", DbType="NVarChar(50)")]
		public string SID_Name
		{
			get
			{
				return this._SID_Name;
			}
			set
			{
				// String != compares contents, so assigning an equal copy raises no events, but
				// null and the empty string count as different.
				if ((this._SID_Name != value))
				{
					this.SendPropertyChanging();
					this._SID_Name = value;
					this.SendPropertyChanged("SID_Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Table_Name", DbType="NVarChar(50)")]
		public string Table_Name
		{
			get
			{
				return this._Table_Name;
			}
			set
			{
				if ((this._Table_Name != value))
				{
					this.SendPropertyChanging();
					this._Table_Name = value;
					this.SendPropertyChanged("Table_Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Read_Lock", DbType="Int")]
		public System.Nullable<int> Read_Lock
		{
			get
			{
				return this._Read_Lock;
			}
			set
			{
				if ((this._Read_Lock != value))
				{
					this.SendPropertyChanging();
					this._Read_Lock = value;
					this.SendPropertyChanged("Read_Lock");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Write_Lock", DbType="Int")]
		public System.Nullable<int> Write_Lock
		{
			get
			{
				return this._Write_Lock;
			}
			set
			{
				if ((this._Write_Lock != value))
				{
					this.SendPropertyChanging();
					this._Write_Lock = value;
					this.SendPropertyChanged("Write_Lock");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Lock_User", DbType="NVarChar(50)")]
		public string Lock_User
		{
			get
			{
				return this._Lock_User;
			}
			set
			{
				if ((this._Lock_User != value))
				{
					this.SendPropertyChanging();
					this._Lock_User = value;
					this.SendPropertyChanged("Lock_User");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised ahead of each write so a listener can capture the previous values before they are
		/// overwritten.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Reports which property changed by name, using a new argument object each time.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
