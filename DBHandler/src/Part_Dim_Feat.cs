/*
 * Maps one row of the dbo.Part_Dim_Feat table to an object for LINQ to SQL and keeps its related
 * objects in step. Every column setter follows the same order: it skips equal values, calls the
 * partial Changing hook, raises PropertyChanging, stores the value, raises PropertyChanged, then
 * calls the partial Changed hook. The relation properties link a one-to-one extension row, two
 * child collections (profiles and variables) and a parent Part. Their setters also update the
 * other side of each link, and the Part setter copies the parent's key into Part_SID. IsSelected
 * lives only in memory and raises only PropertyChanged.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Dim_Feat")]
	public partial class Part_Dim_Feat : INotifyPropertyChanging, INotifyPropertyChanged, Net.DalbeTor.SOLLETIX.Datapage.HelperLib.ISelectable
	{
		/// <summary>
		/// Every PropertyChanging event raised by this class passes this one shared instance with
		/// an empty property name, so listeners learn that the object is about to change but not
		/// which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private System.Nullable<int> _Part_SID;
		
		private int _SID;
		
		private string _Feature_Name;
		
		private System.Nullable<int> _Feature_Type;
		
		private string _Alias;
		
		private string _Description;
		
		private string _Type_Label;
		
		private bool _Deleted;
		
		private string _Dimension_Name;
		
		private string _Feature_Name2;
		
		private System.Nullable<int> _CommandIndex;
		
		/// <summary>
		/// The EntityRef holds the related entity for the data context, and its
		/// HasLoadedOrAssignedValue tells whether the entity has been loaded or set yet; the
		/// setters below depend on that flag.
		/// </summary>
		private EntityRef<Part_Dim_Feat_Ext> _Part_Dim_Feat_Ext;
		
		private EntitySet<Part_Dim_Feat_Profile> _Part_Dim_Feat_Profiles;
		
		private EntitySet<Variable> _Variables;
		
		private EntityRef<Part> _Part;
		
	#region Extensibility Method Definitions
		/// <summary>
		/// These partial methods have no body here, so unless another part of the class implements
		/// them, every call to them does nothing.
		/// </summary>
		partial void OnCreated();
		partial void OnPart_SIDChanging(System.Nullable<int> value);
		partial void OnPart_SIDChanged();
		partial void OnSIDChanging(int value);
		partial void OnSIDChanged();
		partial void OnFeature_NameChanging(string value);
		partial void OnFeature_NameChanged();
		partial void OnFeature_TypeChanging(System.Nullable<int> value);
		partial void OnFeature_TypeChanged();
		partial void OnAliasChanging(string value);
		partial void OnAliasChanged();
		partial void OnDescriptionChanging(string value);
		partial void OnDescriptionChanged();
		partial void OnType_LabelChanging(string value);
		partial void OnType_LabelChanged();
		partial void OnDeletedChanging(bool value);
		partial void OnDeletedChanged();
		partial void OnDimension_NameChanging(string value);
		partial void OnDimension_NameChanged();
		partial void OnFeature_Name2Changing(string value);
		partial void OnFeature_Name2Changed();
		partial void OnCommandIndexChanging(System.Nullable<int> value);
		partial void OnCommandIndexChanged();
	#endregion
		
		public Part_Dim_Feat()
		{
			this._Part_Dim_Feat_Ext = default(EntityRef<Part_Dim_Feat_Ext>);
			// The two callbacks run when an item is added to or removed from the set, so each
			// child's back-reference is set to this object or cleared to match.
			this._Part_Dim_Feat_Profiles = new EntitySet<Part_Dim_Feat_Profile>(new Action<Part_Dim_Feat_Profile>(this.attach_Part_Dim_Feat_Profiles), new Action<Part_Dim_Feat_Profile>(this.detach_Part_Dim_Feat_Profiles));
			this._Variables = new EntitySet<Variable>(new Action<Variable>(this.attach_Variables), new Action<Variable>(this.detach_Variables));
			this._Part = default(EntityRef<Part>);
			// OnCreated runs last, after all relation fields exist, so an implementation can use
			// them.
			OnCreated();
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
				// Assigning the value already held raises no events and calls no hooks.
				if ((this._Part_SID != value))
				{
					// Once Part is loaded or assigned, the key can only change through the Part
					// property, because a raw key change would disagree with the held Part; this
					// throws ForeignKeyReferenceAlreadyHasValueException.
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
		/// The database generates this identity key, and AutoSync.OnInsert reads it back after
		/// insert, so a new object holds 0 until it is saved.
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
		
		/// <summary>
		/// The setter does not enforce the NVarChar(80) length; any limit is applied by the
		/// database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature_Name", DbType="NVarChar(80)")]
		public string Feature_Name
		{
			get
			{
				return this._Feature_Name;
			}
			set
			{
				if ((this._Feature_Name != value))
				{
					this.OnFeature_NameChanging(value);
					this.SendPropertyChanging();
					this._Feature_Name = value;
					this.SendPropertyChanged("Feature_Name");
					this.OnFeature_NameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature_Type", DbType="Int")]
		public System.Nullable<int> Feature_Type
		{
			get
			{
				return this._Feature_Type;
			}
			set
			{
				if ((this._Feature_Type != value))
				{
					this.OnFeature_TypeChanging(value);
					this.SendPropertyChanging();
					this._Feature_Type = value;
					this.SendPropertyChanged("Feature_Type");
					this.OnFeature_TypeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Alias", DbType="NVarChar(80)")]
		public string Alias
		{
			get
			{
				return this._Alias;
			}
			set
			{
				if ((this._Alias != value))
				{
					this.OnAliasChanging(value);
					this.SendPropertyChanging();
					this._Alias = value;
					this.SendPropertyChanged("Alias");
					this.OnAliasChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(80)")]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.OnDescriptionChanging(value);
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
					this.OnDescriptionChanged();
				}
			}
		}

		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type_Label", DbType="NVarChar(255)")]
		public string Type_Label
		{
			get
			{
				return this._Type_Label;
			}
			set
			{
				if ((this._Type_Label != value))
				{
					this.OnType_LabelChanging(value);
					this.SendPropertyChanging();
					this._Type_Label = value;
					this.SendPropertyChanged("Type_Label");
					this.OnType_LabelChanged();
				}
			}
		}
		
		/// <summary>
		/// Deleted is a NOT NULL bit, so a new object starts with false.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Deleted", DbType="Bit NOT NULL")]
		public bool Deleted
		{
			get
			{
				return this._Deleted;
			}
			set
			{
				if ((this._Deleted != value))
				{
					this.OnDeletedChanging(value);
					this.SendPropertyChanging();
					this._Deleted = value;
					this.SendPropertyChanged("Deleted");
					this.OnDeletedChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Dimension_Name", DbType="NVarChar(80)")]
		public string Dimension_Name
		{
			get
			{
				return this._Dimension_Name;
			}
			set
			{
				if ((this._Dimension_Name != value))
				{
					this.OnDimension_NameChanging(value);
					this.SendPropertyChanging();
					this._Dimension_Name = value;
					this.SendPropertyChanged("Dimension_Name");
					this.OnDimension_NameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature_Name2", DbType="NVarChar(50)")]
		public string Feature_Name2
		{
			get
			{
				return this._Feature_Name2;
			}
			set
			{
				if ((this._Feature_Name2 != value))
				{
					this.OnFeature_Name2Changing(value);
					this.SendPropertyChanging();
					this._Feature_Name2 = value;
					this.SendPropertyChanged("Feature_Name2");
					this.OnFeature_Name2Changed();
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
		/// This is a one-to-one link in which the extension row holds the key: its Dim_Feat_SID
		/// matches this SID, which is why IsForeignKey is false.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Dim_Feat_Part_Dim_Feat_Ext", Storage="_Part_Dim_Feat_Ext", ThisKey="SID", OtherKey="Dim_Feat_SID", IsUnique=true, IsForeignKey=false)]
		public Part_Dim_Feat_Ext Part_Dim_Feat_Ext
		{
			get
			{
				return this._Part_Dim_Feat_Ext.Entity;
			}
			set
			{
				Part_Dim_Feat_Ext previousValue = this._Part_Dim_Feat_Ext.Entity;
				// The block also runs when the reference was never loaded or assigned, so the
				// first assignment, even of null, marks it assigned and raises the events.
				if (((previousValue != value) 
							|| (this._Part_Dim_Feat_Ext.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The old extension is detached on this side first, and then its own
						// back-reference is cleared, so both objects drop the old link.
						this._Part_Dim_Feat_Ext.Entity = null;
						previousValue.Part_Dim_Feat = null;
					}
					this._Part_Dim_Feat_Ext.Entity = value;
					if ((value != null))
					{
						// The new extension gets this object as its back-reference, so the two
						// sides point at each other.
						value.Part_Dim_Feat = this;
					}
					this.SendPropertyChanged("Part_Dim_Feat_Ext");
				}
			}
		}
		
		/// <summary>
		/// This collection holds the profile rows whose Part_Dim_Feat_SID equals this SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Dim_Feat_Part_Dim_Feat_Profile", Storage="_Part_Dim_Feat_Profiles", ThisKey="SID", OtherKey="Part_Dim_Feat_SID")]
		public EntitySet<Part_Dim_Feat_Profile> Part_Dim_Feat_Profiles
		{
			get
			{
				return this._Part_Dim_Feat_Profiles;
			}
			set
			{
				// Assign replaces the set's contents rather than the set object, so the attach and
				// detach callbacks run for the items that come in and go out.
				this._Part_Dim_Feat_Profiles.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Dim_Feat_Variable", Storage="_Variables", ThisKey="SID", OtherKey="Part_Dim_Feature_SID")]
		public EntitySet<Variable> Variables
		{
			get
			{
				return this._Variables;
			}
			set
			{
				this._Variables.Assign(value);
			}
		}
		
		/// <summary>
		/// This row holds the foreign key (Part_SID), which must match the parent Part's SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Part_Dim_Feat", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
		public Part Part
		{
			get
			{
				return this._Part.Entity;
			}
			set
			{
				Part previousValue = this._Part.Entity;
				// The check works as in Part_Dim_Feat_Ext: it acts on a new value, or on the first
				// assignment even when that value is null.
				if (((previousValue != value) 
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part.Entity = null;
						// Removing this object from the old parent's collection keeps that Part's
						// Part_Dim_Feats list consistent.
						previousValue.Part_Dim_Feats.Remove(this);
					}
					this._Part.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feats.Add(this);
						// The key field is written directly because the Part_SID setter would
						// throw now that _Part holds a value. For example, assigning a Part whose
						// SID is 7 sets Part_SID to 7, while an unsaved Part gives 0.
						this._Part_SID = value.SID;
					}
					else
					{
						// Clearing the parent also clears the key to null.
						this._Part_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Part");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// This method is protected and virtual so a subclass can change how the event is raised.
		/// </summary>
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
				// Unlike the changing event, each call creates new arguments that carry the
				// property name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// The EntitySet calls this when a profile is added; setting the profile's back-reference
		/// is what ties it to this row.
		/// </summary>
		private void attach_Part_Dim_Feat_Profiles(Part_Dim_Feat_Profile entity)
		{
			this.SendPropertyChanging();
			entity.Part_Dim_Feat = this;
		}
		
		/// <summary>
		/// Removing a profile from the set clears its back-reference to null.
		/// </summary>
		private void detach_Part_Dim_Feat_Profiles(Part_Dim_Feat_Profile entity)
		{
			this.SendPropertyChanging();
			entity.Part_Dim_Feat = null;
		}
		
		/// <summary>
		/// Adding a variable to the set points that variable back at this object.
		/// </summary>
		private void attach_Variables(Variable entity)
		{
			this.SendPropertyChanging();
			entity.Part_Dim_Feat = this;
		}
		
		private void detach_Variables(Variable entity)
		{
			this.SendPropertyChanging();
			entity.Part_Dim_Feat = null;
		}
		
		/// <summary>
		/// IsSelected has no Column attribute and raises no PropertyChanging event, so changing it
		/// is never written to the database and does not mark the row as modified.
		/// </summary>
		bool _isSelected;
		public bool IsSelected
		{
			get { return this._isSelected; }
			set
			{
				if (this._isSelected != value)
				{
					this._isSelected = value;
					this.SendPropertyChanged("IsSelected");
				}
			}
		}
	}
}
