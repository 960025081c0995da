/*
 * Maps one row of dbo.Part_Trace_Name to an object for LINQ to SQL: a named trace entry that
 * belongs to a Part, with a required flag, a sequence number and a command index. Column setters
 * follow the same order as in Part_Dim_Feat: they skip equal values, call the partial Changing
 * hook, raise PropertyChanging, store the value, raise PropertyChanged, then call the Changed
 * hook. The Part property and the Transaction_Trace_Datas collection keep both sides of their
 * links in step, and the Part setter copies the parent's key into Part_SID. OnCreated, OnLoaded
 * and OnValidate are defined here as empty private methods, and ToString shows the trace name.
 */
namespace DBHandler
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Trace_Name")]
	public partial class Part_Trace_Name : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Every PropertyChanging event raised by this class shares this one instance with an empty
		/// property name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private System.Nullable<int> _Part_SID;
		
		private string _Trace_Name;
		
		private bool _Is_Required;
		
		private System.Nullable<int> _Sequence;
		
		private System.Nullable<int> _CommandIndex;
		
		private EntitySet<Transaction_Trace_Data> _Transaction_Trace_Datas;
		
		private EntityRef<Part> _Part;
		
	#region Extensibility Method Definitions
		partial void OnSIDChanging(int value);
		partial void OnSIDChanged();
		partial void OnPart_SIDChanging(System.Nullable<int> value);
		partial void OnPart_SIDChanged();
		partial void OnTrace_NameChanging(string value);
		partial void OnTrace_NameChanged();
		partial void OnIs_RequiredChanging(bool value);
		partial void OnIs_RequiredChanged();
		partial void OnSequenceChanging(System.Nullable<int> value);
		partial void OnSequenceChanged();
		partial void OnCommandIndexChanging(System.Nullable<int> value);
		partial void OnCommandIndexChanged();
	#endregion
		
		public Part_Trace_Name()
		{
			// The callbacks set or clear each trace-data row's back-reference as it is added to or
			// removed from the set.
			this._Transaction_Trace_Datas = new EntitySet<Transaction_Trace_Data>(new Action<Transaction_Trace_Data>(this.attach_Transaction_Trace_Datas), new Action<Transaction_Trace_Data>(this.detach_Transaction_Trace_Datas));
			this._Part = default(EntityRef<Part>);
			OnCreated();
		}
		
		/// <summary>
		/// The database generates this identity key, and it is read back after insert; until then a
		/// new object holds 0.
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
					this.OnSIDChanging(value);
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
					this.OnSIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_SID", DbType="Int")]
		public System.Nullable<int> Part_SID
		{
			get
			{
				return this._Part_SID;
			}
			set
			{
				if ((this._Part_SID != value))
				{
					// Once Part is loaded or assigned, the key must change through Part instead;
					// changing it here throws ForeignKeyReferenceAlreadyHasValueException.
					if (this._Part.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnPart_SIDChanging(value);
					this.SendPropertyChanging();
					this._Part_SID = value;
					this.SendPropertyChanged("Part_SID");
					this.OnPart_SIDChanged();
				}
			}
		}
		
		/// <summary>
		/// The setter does not check the NVarChar(40) length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Trace_Name", DbType="NVarChar(40)")]
		public string Trace_Name
		{
			get
			{
				return this._Trace_Name;
			}
			set
			{
				if ((this._Trace_Name != value))
				{
					this.OnTrace_NameChanging(value);
					this.SendPropertyChanging();
					this._Trace_Name = value;
					this.SendPropertyChanged("Trace_Name");
					this.OnTrace_NameChanged();
				}
			}
		}
		
		/// <summary>
		/// This is a NOT NULL bit, so a new object starts with false.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Is_Required", DbType="Bit NOT NULL")]
		public bool Is_Required
		{
			get
			{
				return this._Is_Required;
			}
			set
			{
				if ((this._Is_Required != value))
				{
					this.OnIs_RequiredChanging(value);
					this.SendPropertyChanging();
					this._Is_Required = value;
					this.SendPropertyChanged("Is_Required");
					this.OnIs_RequiredChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Sequence", DbType="Int")]
		public System.Nullable<int> Sequence
		{
			get
			{
				return this._Sequence;
			}
			set
			{
				if ((this._Sequence != value))
				{
					this.OnSequenceChanging(value);
					this.SendPropertyChanging();
					this._Sequence = value;
					this.SendPropertyChanged("Sequence");
					this.OnSequenceChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CommandIndex", DbType="Int")]
		public System.Nullable<int> CommandIndex
		{
			get
			{
				return this._CommandIndex;
			}
			set
			{
				if ((this._CommandIndex != value))
				{
					this.OnCommandIndexChanging(value);
					this.SendPropertyChanging();
					this._CommandIndex = value;
					this.SendPropertyChanged("CommandIndex");
					this.OnCommandIndexChanged();
				}
			}
		}
		
		/// <summary>
		/// The set holds the trace-data rows whose Part_Trace_Name_SID equals this SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Trace_Name_Transaction_Trace_Data", Storage="_Transaction_Trace_Datas", ThisKey="SID", OtherKey="Part_Trace_Name_SID")]
		public EntitySet<Transaction_Trace_Data> Transaction_Trace_Datas
		{
			get
			{
				return this._Transaction_Trace_Datas;
			}
			set
			{
				// Assign swaps the contents of the set, which runs the attach and detach callbacks
				// for each item that changes.
				this._Transaction_Trace_Datas.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Part_Trace_Name", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
		public Part Part
		{
			get
			{
				return this._Part.Entity;
			}
			set
			{
				Part previousValue = this._Part.Entity;
				// The block runs for a different Part, or for the first assignment even when the
				// value is null.
				if (((previousValue != value) 
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part.Entity = null;
						// This object is dropped from the old parent's Part_Trace_Names list
						// before the new link is made.
						previousValue.Part_Trace_Names.Remove(this);
					}
					this._Part.Entity = value;
					if ((value != null))
					{
						value.Part_Trace_Names.Add(this);
						// The key is copied straight into the field because the Part_SID setter
						// would throw here; a Part with SID 12 gives Part_SID 12.
						this._Part_SID = value.SID;
					}
					else
					{
						// With no parent, the key becomes null.
						this._Part_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Part");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// New arguments carrying the changed property's name are built on each call.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Adding a row to Transaction_Trace_Datas points that row's Part_Trace_Name back at this
		/// object.
		/// </summary>
		private void attach_Transaction_Trace_Datas(Transaction_Trace_Data entity)
		{
			this.SendPropertyChanging();
			entity.Part_Trace_Name = this;
		}
		
		private void detach_Transaction_Trace_Datas(Transaction_Trace_Data entity)
		{
			this.SendPropertyChanging();
			entity.Part_Trace_Name = null;
		}
		/// <summary>
		/// The empty body means construction does no extra setup after the relation fields are
		/// created.
		/// </summary>
		private void OnCreated()
		{
		}
		private void OnLoaded()
		{
		}
		/// <summary>
		/// This receives the pending change action but does nothing with it.
		/// </summary>
		private void OnValidate(System.Data.Linq.ChangeAction action)
		{
		}
		
		public override string ToString()
		{
			// The result is null when Trace_Name is unset.
			return this.Trace_Name;
		}
	}
}
