/*
 * Maps two database tables, dbo.Part_Dim_Feat_Ext and dbo.Vector3D, onto LINQ to SQL entity
 * classes that a DataContext can query, track and save. Each mapped column keeps its value in a
 * private field. Setters raise PropertyChanging before a write and PropertyChanged after it, so
 * the change tracker can snapshot the old state. Foreign-key ids and the matching entity
 * references are kept in step: setting a reference rewrites the key field and updates the other
 * side of the link. Vector3D also converts its nullable I/J/K columns into a WPF Media3D vector
 * and tests them for zero.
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
	using System.Windows.Media.Media3D;
	using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

	/// <summary>
	/// One row that extends a dimension feature with up to four feature links and an optional
	/// alignment. Its primary key Dim_Feat_SID is also the foreign key to Part_Dim_Feat, so the two
	/// rows share one key value.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Dim_Feat_Ext")]
	public class Part_Dim_Feat_Ext : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance is reused for every PropertyChanging event, with an empty property
		/// name, so changing events never say which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _Dim_Feat_SID;
		
		private System.Nullable<int> _Alignment_SID;
		
		private System.Nullable<int> _Feature1_SID;
		
		private System.Nullable<int> _Feature2_SID;
		
		private System.Nullable<int> _Feature3_SID;
		
		private System.Nullable<int> _Feature4_SID;
		
		/// <summary>
		/// Each EntityRef holds the loaded or assigned entity for one foreign key. The numbering is
		/// offset from the key columns: _Part_Feature goes with Feature1_SID, _Part_Feature1 with
		/// Feature2_SID, _Part_Feature2 with Feature3_SID and _Part_Feature3 with Feature4_SID.
		/// </summary>
		private EntityRef<Part_Feature> _Part_Feature;
		
		private EntityRef<Part_Feature> _Part_Feature1;
		
		private EntityRef<Part_Feature> _Part_Feature2;
		
		private EntityRef<Part_Feature> _Part_Feature3;
		
		private EntityRef<Part_Dim_Feat> _Part_Dim_Feat;
		
		private EntityRef<Part_Alignment> _Part_Alignment;
		
		/// <summary>
		/// EntityRef is a struct, so default gives an empty reference with no value loaded or
		/// assigned. This lets the key setters accept raw ids until an entity is attached.
		/// </summary>
		public Part_Dim_Feat_Ext()
		{
			this._Part_Feature = default(EntityRef<Part_Feature>);
			this._Part_Feature1 = default(EntityRef<Part_Feature>);
			this._Part_Feature2 = default(EntityRef<Part_Feature>);
			this._Part_Feature3 = default(EntityRef<Part_Feature>);
			this._Part_Dim_Feat = default(EntityRef<Part_Dim_Feat>);
			this._Part_Alignment = default(EntityRef<Part_Alignment>);
		}
		
		/// <summary>
		/// Primary key column that also serves as the foreign key to Part_Dim_Feat.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Dim_Feat_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int Dim_Feat_SID
		{
			get
			{
				return this._Dim_Feat_SID;
			}
			set
			{
				if ((this._Dim_Feat_SID != value))
				{
					// Once the Part_Dim_Feat reference holds an entity, this key can no longer be
					// changed here and the setter throws. The key must then be changed by
					// assigning Part_Dim_Feat, which keeps the id and the reference consistent.
					if (this._Part_Dim_Feat.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Dim_Feat_SID = value;
					this.SendPropertyChanged("Dim_Feat_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Alignment_SID", DbType="Int")]
		public System.Nullable<int> Alignment_SID
		{
			get
			{
				return this._Alignment_SID;
			}
			set
			{
				// The nullable comparison is lifted, so null to null counts as unchanged and
				// raises no events, while null to 5 counts as a change.
				if ((this._Alignment_SID != value))
				{
					// Guarded like the other key setters: if Part_Alignment already holds a value,
					// a raw id change would contradict it, so the setter throws.
					if (this._Part_Alignment.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Alignment_SID = value;
					this.SendPropertyChanged("Alignment_SID");
				}
			}
		}
		
		/// <summary>
		/// Foreign key for the association exposed as Part_Feature, not as Part_Feature1.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature1_SID", DbType="Int")]
		public System.Nullable<int> Feature1_SID
		{
			get
			{
				return this._Feature1_SID;
			}
			set
			{
				if ((this._Feature1_SID != value))
				{
					// Writing the raw id is allowed only while no Part_Feature entity is loaded or
					// assigned.
					if (this._Part_Feature.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Feature1_SID = value;
					this.SendPropertyChanged("Feature1_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature2_SID", DbType="Int")]
		public System.Nullable<int> Feature2_SID
		{
			get
			{
				return this._Feature2_SID;
			}
			set
			{
				if ((this._Feature2_SID != value))
				{
					if (this._Part_Feature1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Feature2_SID = value;
					this.SendPropertyChanged("Feature2_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature3_SID", DbType="Int")]
		public System.Nullable<int> Feature3_SID
		{
			get
			{
				return this._Feature3_SID;
			}
			set
			{
				if ((this._Feature3_SID != value))
				{
					if (this._Part_Feature2.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Feature3_SID = value;
					this.SendPropertyChanged("Feature3_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature4_SID", DbType="Int")]
		public System.Nullable<int> Feature4_SID
		{
			get
			{
				return this._Feature4_SID;
			}
			set
			{
				if ((this._Feature4_SID != value))
				{
					if (this._Part_Feature3.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Feature4_SID = value;
					this.SendPropertyChanged("Feature4_SID");
				}
			}
		}
		
		/// <summary>
		/// The Feature1_SID end of a many-to-one link to Part_Feature, matched against that
		/// entity's SID. The setter moves this row from the old feature's Part_Dim_Feat_Exts
		/// collection into the new one's and copies the new feature's SID into _Feature1_SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Dim_Feat_Ext", Storage="_Part_Feature", ThisKey="Feature1_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Feature Part_Feature
		{
			get
			{
				return this._Part_Feature.Entity;
			}
			set
			{
				Part_Feature previousValue = this._Part_Feature.Entity;
				// The second test makes the very first assignment run even when the value is null.
				// That marks the reference as assigned and clears the key, so later raw-id writes
				// are refused.
				if (((previousValue != value) 
							|| (this._Part_Feature.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove runs on the old parent's
						// collection. If that removal calls back into this setter with null, the
						// previous value is already null, so the check above finds nothing to do
						// and there is no loop.
						this._Part_Feature.Entity = null;
						previousValue.Part_Dim_Feat_Exts.Remove(this);
					}
					this._Part_Feature.Entity = value;
					if ((value != null))
					{
						// The raw field is written directly, not through Feature1_SID, because
						// that setter would throw now that the reference holds a value. For
						// example, a value with SID 42 leaves _Feature1_SID at 42.
						value.Part_Dim_Feat_Exts.Add(this);
						this._Feature1_SID = value.SID;
					}
					else
					{
						// Clearing the reference also clears the key, so the row saves with a NULL
						// Feature1_SID.
						this._Feature1_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Part_Feature");
				}
			}
		}
		
		/// <summary>
		/// Same pattern as Part_Feature, but for the Feature2_SID column, with the parent-side
		/// collection Part_Dim_Feat_Exts1.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Dim_Feat_Ext1", Storage="_Part_Feature1", ThisKey="Feature2_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Feature Part_Feature1
		{
			get
			{
				return this._Part_Feature1.Entity;
			}
			set
			{
				Part_Feature previousValue = this._Part_Feature1.Entity;
				if (((previousValue != value) 
							|| (this._Part_Feature1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_Feature1.Entity = null;
						previousValue.Part_Dim_Feat_Exts1.Remove(this);
					}
					this._Part_Feature1.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feat_Exts1.Add(this);
						this._Feature2_SID = value.SID;
					}
					else
					{
						this._Feature2_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Part_Feature1");
				}
			}
		}
		
		/// <summary>
		/// Same pattern, keyed on Feature3_SID, with the parent-side collection
		/// Part_Dim_Feat_Exts2.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Dim_Feat_Ext2", Storage="_Part_Feature2", ThisKey="Feature3_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Feature Part_Feature2
		{
			get
			{
				return this._Part_Feature2.Entity;
			}
			set
			{
				Part_Feature previousValue = this._Part_Feature2.Entity;
				if (((previousValue != value) 
							|| (this._Part_Feature2.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_Feature2.Entity = null;
						previousValue.Part_Dim_Feat_Exts2.Remove(this);
					}
					this._Part_Feature2.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feat_Exts2.Add(this);
						this._Feature3_SID = value.SID;
					}
					else
					{
						this._Feature3_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Part_Feature2");
				}
			}
		}
		
		/// <summary>
		/// Same pattern, keyed on Feature4_SID, with the parent-side collection
		/// Part_Dim_Feat_Exts3.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Dim_Feat_Ext3", Storage="_Part_Feature3", ThisKey="Feature4_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Feature Part_Feature3
		{
			get
			{
				return this._Part_Feature3.Entity;
			}
			set
			{
				Part_Feature previousValue = this._Part_Feature3.Entity;
				if (((previousValue != value) 
							|| (this._Part_Feature3.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_Feature3.Entity = null;
						previousValue.Part_Dim_Feat_Exts3.Remove(this);
					}
					this._Part_Feature3.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feat_Exts3.Add(this);
						this._Feature4_SID = value.SID;
					}
					else
					{
						this._Feature4_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Part_Feature3");
				}
			}
		}
		
		/// <summary>
		/// A one-to-one link. Each side holds a single reference, not a collection, so detaching
		/// sets the old parent's Part_Dim_Feat_Ext to null instead of removing this row from a set.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Dim_Feat_Part_Dim_Feat_Ext", Storage="_Part_Dim_Feat", ThisKey="Dim_Feat_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Dim_Feat Part_Dim_Feat
		{
			get
			{
				return this._Part_Dim_Feat.Entity;
			}
			set
			{
				Part_Dim_Feat previousValue = this._Part_Dim_Feat.Entity;
				if (((previousValue != value) 
							|| (this._Part_Dim_Feat.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_Dim_Feat.Entity = null;
						previousValue.Part_Dim_Feat_Ext = null;
					}
					this._Part_Dim_Feat.Entity = value;
					if ((value != null))
					{
						// The other side's reference is set to this row, so navigation works in
						// both directions before any save.
						value.Part_Dim_Feat_Ext = this;
						this._Dim_Feat_SID = value.SID;
					}
					else
					{
						// The key is a non-nullable int, so clearing the reference resets it to 0,
						// not to null.
						this._Dim_Feat_SID = default(int);
					}
					this.SendPropertyChanged("Part_Dim_Feat");
				}
			}
		}
		
		/// <summary>
		/// A many-to-one link to Part_Alignment through Alignment_SID. It follows the same detach,
		/// attach and key-copy order as the feature links.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Alignment_Part_Dim_Feat_Ext", Storage="_Part_Alignment", ThisKey="Alignment_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Alignment Part_Alignment
		{
			get
			{
				return this._Part_Alignment.Entity;
			}
			set
			{
				Part_Alignment previousValue = this._Part_Alignment.Entity;
				if (((previousValue != value) 
							|| (this._Part_Alignment.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part_Alignment.Entity = null;
						previousValue.Part_Dim_Feat_Exts.Remove(this);
					}
					this._Part_Alignment.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feat_Exts.Add(this);
						this._Alignment_SID = value.SID;
					}
					else
					{
						this._Alignment_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Part_Alignment");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Called by every setter before the field changes, only when the value really differs.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, each call creates new arguments that carry the property name,
		/// for example "Alignment_SID".
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// One row of vector components. This mapped class shares its simple name with the WPF Media3D
	/// type, so code in this namespace that means the WPF type must use the full name.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Vector3D")]
	public class Vector3D : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared, empty-named arguments for every PropertyChanging event this class raises.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		/// <summary>
		/// I, J and K are nullable floats. A missing component stays null here and is read as 0.0
		/// only by Convert.
		/// </summary>
		private System.Nullable<double> _I;
		
		private System.Nullable<double> _J;
		
		private System.Nullable<double> _K;
		
		/// <summary>
		/// The child types have two foreign-key columns that point at this table, so each gets two
		/// collections. Part_Feature_Hit and Part_Dim_Feat_Profile use TheoVector_SID and
		/// MeasVector_SID, and Part_Feature_Ext uses Vector_SID and LeaderlineEndVector_SID.
		/// </summary>
		private EntitySet<Part_Feature_Hit> _Part_Feature_Hits;
		
		private EntitySet<Part_Feature_Hit> _Part_Feature_Hits1;
		
		private EntitySet<Part_Dim_Feat_Profile> _Part_Dim_Feat_Profiles;
		
		private EntitySet<Part_Dim_Feat_Profile> _Part_Dim_Feat_Profiles1;
		
		private EntitySet<Part_Feature_Ext> _Part_Feature_Exts;
		
		private EntitySet<Part_Feature_Ext> _Part_Feature_Exts1;
		
		/// <summary>
		/// Every EntitySet is given attach and detach callbacks. Adding or removing a child
		/// therefore updates the child's back-reference.
		/// </summary>
		public Vector3D()
		{
			this._Part_Feature_Hits = new EntitySet<Part_Feature_Hit>(new Action<Part_Feature_Hit>(this.attach_Part_Feature_Hits), new Action<Part_Feature_Hit>(this.detach_Part_Feature_Hits));
			this._Part_Feature_Hits1 = new EntitySet<Part_Feature_Hit>(new Action<Part_Feature_Hit>(this.attach_Part_Feature_Hits1), new Action<Part_Feature_Hit>(this.detach_Part_Feature_Hits1));
			this._Part_Dim_Feat_Profiles = new EntitySet<Part_Dim_Feat_Profile>(new Action<Part_Dim_Feat_Profile>(this.attach_Part_Dim_Feat_Profiles), new Action<Part_Dim_Feat_Profile>(this.detach_Part_Dim_Feat_Profiles));
			this._Part_Dim_Feat_Profiles1 = new EntitySet<Part_Dim_Feat_Profile>(new Action<Part_Dim_Feat_Profile>(this.attach_Part_Dim_Feat_Profiles1), new Action<Part_Dim_Feat_Profile>(this.detach_Part_Dim_Feat_Profiles1));
			this._Part_Feature_Exts = new EntitySet<Part_Feature_Ext>(new Action<Part_Feature_Ext>(this.attach_Part_Feature_Exts), new Action<Part_Feature_Ext>(this.detach_Part_Feature_Exts));
			this._Part_Feature_Exts1 = new EntitySet<Part_Feature_Ext>(new Action<Part_Feature_Ext>(this.attach_Part_Feature_Exts1), new Action<Part_Feature_Ext>(this.detach_Part_Feature_Exts1));
		}
		
		/// <summary>
		/// The database generates this identity key on insert, and AutoSync.OnInsert reads it back
		/// into the object after the insert. Values set before saving are not what ends up stored.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_I", DbType="Float")]
		public System.Nullable<double> I
		{
			get
			{
				return this._I;
			}
			set
			{
				if ((this._I != value))
				{
					this.SendPropertyChanging();
					this._I = value;
					this.SendPropertyChanged("I");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_J", DbType="Float")]
		public System.Nullable<double> J
		{
			get
			{
				return this._J;
			}
			set
			{
				if ((this._J != value))
				{
					this.SendPropertyChanging();
					this._J = value;
					this.SendPropertyChanged("J");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_K", DbType="Float")]
		public System.Nullable<double> K
		{
			get
			{
				return this._K;
			}
			set
			{
				if ((this._K != value))
				{
					this.SendPropertyChanging();
					this._K = value;
					this.SendPropertyChanged("K");
				}
			}
		}
		
		/// <summary>
		/// The children whose TheoVector_SID equals this SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Feature_Hit", Storage="_Part_Feature_Hits", ThisKey="SID", OtherKey="TheoVector_SID")]
		public EntitySet<Part_Feature_Hit> Part_Feature_Hits
		{
			get
			{
				return this._Part_Feature_Hits;
			}
			set
			{
				// Assign replaces the contents of the existing set rather than swapping the
				// instance, so the attach and detach callbacks still fire for each item.
				this._Part_Feature_Hits.Assign(value);
			}
		}
		
		/// <summary>
		/// The children whose MeasVector_SID equals this SID, linked through their Vector3D1
		/// reference.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Feature_Hit1", Storage="_Part_Feature_Hits1", ThisKey="SID", OtherKey="MeasVector_SID")]
		public EntitySet<Part_Feature_Hit> Part_Feature_Hits1
		{
			get
			{
				return this._Part_Feature_Hits1;
			}
			set
			{
				this._Part_Feature_Hits1.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Dim_Feat_Profile", Storage="_Part_Dim_Feat_Profiles", ThisKey="SID", OtherKey="TheoVector_SID")]
		public EntitySet<Part_Dim_Feat_Profile> Part_Dim_Feat_Profiles
		{
			get
			{
				return this._Part_Dim_Feat_Profiles;
			}
			set
			{
				this._Part_Dim_Feat_Profiles.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Dim_Feat_Profile1", Storage="_Part_Dim_Feat_Profiles1", ThisKey="SID", OtherKey="MeasVector_SID")]
		public EntitySet<Part_Dim_Feat_Profile> Part_Dim_Feat_Profiles1
		{
			get
			{
				return this._Part_Dim_Feat_Profiles1;
			}
			set
			{
				this._Part_Dim_Feat_Profiles1.Assign(value);
			}
		}
		
		/// <summary>
		/// Part_Feature_Ext rows whose Vector_SID points here.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Feature_Ext", Storage="_Part_Feature_Exts", ThisKey="SID", OtherKey="Vector_SID")]
		public EntitySet<Part_Feature_Ext> Part_Feature_Exts
		{
			get
			{
				return this._Part_Feature_Exts;
			}
			set
			{
				this._Part_Feature_Exts.Assign(value);
			}
		}
		
		/// <summary>
		/// Part_Feature_Ext rows whose LeaderlineEndVector_SID points here.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Feature_Ext1", Storage="_Part_Feature_Exts1", ThisKey="SID", OtherKey="LeaderlineEndVector_SID")]
		public EntitySet<Part_Feature_Ext> Part_Feature_Exts1
		{
			get
			{
				return this._Part_Feature_Exts1;
			}
			set
			{
				this._Part_Feature_Exts1.Assign(value);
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
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a hit is added to Part_Feature_Hits. Setting the hit's Vector3D reference lets
		/// its own setter update the key on the child side.
		/// </summary>
		private void attach_Part_Feature_Hits(Part_Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D = this;
		}
		
		/// <summary>
		/// Runs when a hit is removed. Nulling the child's reference is meant to clear its matching
		/// key.
		/// </summary>
		private void detach_Part_Feature_Hits(Part_Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D = null;
		}
		
		/// <summary>
		/// The second collection of the same child type writes to Vector3D1, so the two foreign
		/// keys never overwrite each other.
		/// </summary>
		private void attach_Part_Feature_Hits1(Part_Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D1 = this;
		}
		
		private void detach_Part_Feature_Hits1(Part_Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D1 = null;
		}
		
		private void attach_Part_Dim_Feat_Profiles(Part_Dim_Feat_Profile entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D = this;
		}
		
		private void detach_Part_Dim_Feat_Profiles(Part_Dim_Feat_Profile entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D = null;
		}
		
		private void attach_Part_Dim_Feat_Profiles1(Part_Dim_Feat_Profile entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D1 = this;
		}
		
		private void detach_Part_Dim_Feat_Profiles1(Part_Dim_Feat_Profile entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D1 = null;
		}
		
		private void attach_Part_Feature_Exts(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D = this;
		}
		
		private void detach_Part_Feature_Exts(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D = null;
		}
		
		private void attach_Part_Feature_Exts1(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D1 = this;
		}
		
		private void detach_Part_Feature_Exts1(Part_Feature_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Vector3D1 = null;
		}
		
		/// <summary>
		/// Builds a WPF Media3D vector from the nullable columns, with each null component read as
		/// 0.0. For example, I = 1.5, J = null and K = -2 give (1.5, 0, -2).
		/// </summary>
		public System.Windows.Media.Media3D.Vector3D Convert()
		{
			return new System.Windows.Media.Media3D.Vector3D(this.I.HasValue ? this.I.GetValueOrDefault() : 0.0, this.J.HasValue ? this.J.GetValueOrDefault() : 0.0, this.K.HasValue ? this.K.GetValueOrDefault() : 0.0);
		}

		/// <summary>
		/// Returns true only when all three components pass DPApplication.IsZero. The &amp;&amp;
		/// operators stop at the first component that fails.
		/// </summary>
		public bool IsZero()
		{
			return DPApplication.IsZero(I) && DPApplication.IsZero(J) && DPApplication.IsZero(K);
		}
	}
}
#pragma warning restore 1591
