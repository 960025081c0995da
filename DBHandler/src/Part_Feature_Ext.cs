/*
 * Maps one row of dbo.Part_Feature_Ext for LINQ to SQL. The row holds a required key shared with a
 * Part_Feature row, plus seven nullable keys: one to a Part_Alignment, two to Vector3D rows and
 * four to Point3D rows. Each key has two views that are kept in step: a scalar column property,
 * and an association property backed by an EntityRef. A scalar key setter refuses to change the
 * key once its reference holds an entity. An association setter moves this object between the
 * parents' collections and copies the parent's SID into the key field, raising PropertyChanging
 * before each write and PropertyChanged after it.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.ComponentModel;

namespace DBHandler
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Feature_Ext")]
	public partial class Part_Feature_Ext : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is passed to every PropertyChanging
		/// call. Listeners learn that the object is about to change, but not which property, and no
		/// arguments are allocated per call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key, and also the key of the Part_Feature row this one extends. It is either set
		/// directly or copied from Part_Feature.SID by the Part_Feature setter.
		/// </summary>
		private int _Feature_SID;
		
		private System.Nullable<int> _Alignment_SID;
		
		private System.Nullable<int> _Vector_SID;
		
		private System.Nullable<int> _Centroid_SID;
		
		private System.Nullable<int> _StartPoint_SID;
		
		private System.Nullable<int> _EndPoint_SID;
		
		private System.Nullable<int> _LeaderlineEndPoint_SID;
		
		private System.Nullable<int> _LeaderlineEndVector_SID;
		
		/// <summary>
		/// Each EntityRef below backs one association property and pairs with one key field, and
		/// the numeric suffixes do not follow the column order. The pairs are: _Point3D with
		/// _Centroid_SID, _Point3D1 with _EndPoint_SID, _Point3D2 with _StartPoint_SID, _Point3D3
		/// with _LeaderlineEndPoint_SID, _Vector3D with _Vector_SID, and _Vector3D1 with
		/// _LeaderlineEndVector_SID.
		/// </summary>
		private EntityRef<Part_Alignment> _Part_Alignment;
		
		private EntityRef<Part_Feature> _Part_Feature;
		
		private EntityRef<Point3D> _Point3D;
		
		private EntityRef<Point3D> _Point3D1;
		
		private EntityRef<Point3D> _Point3D2;
		
		private EntityRef<Point3D> _Point3D3;
		
		private EntityRef<Vector3D> _Vector3D;
		
		private EntityRef<Vector3D> _Vector3D1;
		
    #region Extensibility Method Definitions
    /// <summary>
    /// Partial hooks. The compiler removes any hook left without a body elsewhere in the partial
    /// class, together with its calls, so the Changing and Changed calls in the setters cost
    /// nothing unless implemented.
    /// </summary>
    partial void OnLoaded();
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    partial void OnCreated();
    partial void OnFeature_SIDChanging(int value);
    partial void OnFeature_SIDChanged();
    partial void OnAlignment_SIDChanging(System.Nullable<int> value);
    partial void OnAlignment_SIDChanged();
    partial void OnVector_SIDChanging(System.Nullable<int> value);
    partial void OnVector_SIDChanged();
    partial void OnCentroid_SIDChanging(System.Nullable<int> value);
    partial void OnCentroid_SIDChanged();
    partial void OnStartPoint_SIDChanging(System.Nullable<int> value);
    partial void OnStartPoint_SIDChanged();
    partial void OnEndPoint_SIDChanging(System.Nullable<int> value);
    partial void OnEndPoint_SIDChanged();
    partial void OnLeaderlineEndPoint_SIDChanging(System.Nullable<int> value);
    partial void OnLeaderlineEndPoint_SIDChanged();
    partial void OnLeaderlineEndVector_SIDChanging(System.Nullable<int> value);
    partial void OnLeaderlineEndVector_SIDChanged();
    #endregion
		
		/// <summary>
		/// Every reference starts empty, with nothing loaded or assigned, which is the state in
		/// which the scalar key setters may still change keys. OnCreated runs last, so a hook sees
		/// the references already initialised.
		/// </summary>
		public Part_Feature_Ext()
		{
			this._Part_Alignment = default(EntityRef<Part_Alignment>);
			this._Part_Feature = default(EntityRef<Part_Feature>);
			this._Point3D = default(EntityRef<Point3D>);
			this._Point3D1 = default(EntityRef<Point3D>);
			this._Point3D2 = default(EntityRef<Point3D>);
			this._Point3D3 = default(EntityRef<Point3D>);
			this._Vector3D = default(EntityRef<Vector3D>);
			this._Vector3D1 = default(EntityRef<Vector3D>);
			OnCreated();
		}
		
		/// <summary>
		/// Once Part_Feature has been loaded or assigned, setting a different value throws
		/// ForeignKeyReferenceAlreadyHasValueException, because the key must then follow that
		/// entity. Set the key before touching Part_Feature, or set Part_Feature instead. Assigning
		/// the current value returns without raising any event.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature_SID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int Feature_SID
		{
			get
			{
				return this._Feature_SID;
			}
			set
			{
				if ((this._Feature_SID != value))
				{
					if (this._Part_Feature.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					// The order matters: first the hook, then PropertyChanging while the old value
					// is still in place so listeners can record it, then the write, then
					// PropertyChanged and the Changed hook.
					this.OnFeature_SIDChanging(value);
					this.SendPropertyChanging();
					this._Feature_SID = value;
					this.SendPropertyChanged("Feature_SID");
					this.OnFeature_SIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Same guard as Feature_SID, checked against _Part_Alignment. Null is a valid value here
		/// and means no alignment row. The != on Nullable&lt;int&gt; treats null and a number as
		/// different, so switching between them counts as a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Alignment_SID", DbType="Int")]
		public System.Nullable<int> Alignment_SID
		{
			get
			{
				return this._Alignment_SID;
			}
			set
			{
				if ((this._Alignment_SID != value))
				{
					if (this._Part_Alignment.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnAlignment_SIDChanging(value);
					this.SendPropertyChanging();
					this._Alignment_SID = value;
					this.SendPropertyChanged("Alignment_SID");
					this.OnAlignment_SIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Guarded by _Vector3D. The other Vector3D key, LeaderlineEndVector_SID, is guarded by
		/// _Vector3D1.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Vector_SID", DbType="Int")]
		public System.Nullable<int> Vector_SID
		{
			get
			{
				return this._Vector_SID;
			}
			set
			{
				if ((this._Vector_SID != value))
				{
					if (this._Vector3D.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnVector_SIDChanging(value);
					this.SendPropertyChanging();
					this._Vector_SID = value;
					this.SendPropertyChanged("Vector_SID");
					this.OnVector_SIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Guarded by _Point3D, the association exposed as the Point3D property.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Centroid_SID", DbType="Int")]
		public System.Nullable<int> Centroid_SID
		{
			get
			{
				return this._Centroid_SID;
			}
			set
			{
				if ((this._Centroid_SID != value))
				{
					if (this._Point3D.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnCentroid_SIDChanging(value);
					this.SendPropertyChanging();
					this._Centroid_SID = value;
					this.SendPropertyChanged("Centroid_SID");
					this.OnCentroid_SIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Guarded by _Point3D2, not _Point3D1, because the start point is the Point3D2
		/// association.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartPoint_SID", DbType="Int")]
		public System.Nullable<int> StartPoint_SID
		{
			get
			{
				return this._StartPoint_SID;
			}
			set
			{
				if ((this._StartPoint_SID != value))
				{
					if (this._Point3D2.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnStartPoint_SIDChanging(value);
					this.SendPropertyChanging();
					this._StartPoint_SID = value;
					this.SendPropertyChanged("StartPoint_SID");
					this.OnStartPoint_SIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Guarded by _Point3D1, the Point3D1 association.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EndPoint_SID", DbType="Int")]
		public System.Nullable<int> EndPoint_SID
		{
			get
			{
				return this._EndPoint_SID;
			}
			set
			{
				if ((this._EndPoint_SID != value))
				{
					if (this._Point3D1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnEndPoint_SIDChanging(value);
					this.SendPropertyChanging();
					this._EndPoint_SID = value;
					this.SendPropertyChanged("EndPoint_SID");
					this.OnEndPoint_SIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Guarded by _Point3D3.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LeaderlineEndPoint_SID", DbType="Int")]
		public System.Nullable<int> LeaderlineEndPoint_SID
		{
			get
			{
				return this._LeaderlineEndPoint_SID;
			}
			set
			{
				if ((this._LeaderlineEndPoint_SID != value))
				{
					if (this._Point3D3.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnLeaderlineEndPoint_SIDChanging(value);
					this.SendPropertyChanging();
					this._LeaderlineEndPoint_SID = value;
					this.SendPropertyChanged("LeaderlineEndPoint_SID");
					this.OnLeaderlineEndPoint_SIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Guarded by _Vector3D1.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LeaderlineEndVector_SID", DbType="Int")]
		public System.Nullable<int> LeaderlineEndVector_SID
		{
			get
			{
				return this._LeaderlineEndVector_SID;
			}
			set
			{
				if ((this._LeaderlineEndVector_SID != value))
				{
					if (this._Vector3D1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnLeaderlineEndVector_SIDChanging(value);
					this.SendPropertyChanging();
					this._LeaderlineEndVector_SID = value;
					this.SendPropertyChanged("LeaderlineEndVector_SID");
					this.OnLeaderlineEndVector_SIDChanged();
				}
			}
		}
		
		/// <summary>
		/// The body runs when the entity differs, or when the reference has never been loaded or
		/// assigned. So even a first assignment of null marks the reference as assigned and locks
		/// Alignment_SID against direct edits. Example: moving from alignment A to alignment B with
		/// SID 7 removes this from A.Part_Feature_Exts, adds it to B.Part_Feature_Exts and sets
		/// Alignment_SID to 7. Assigning null leaves Alignment_SID null.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Alignment_Part_Feature_Ext", Storage="_Part_Alignment", ThisKey="Alignment_SID", OtherKey="SID", IsForeignKey=true)]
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
						// The reference is cleared before the removal. If the collection's remove
						// handling calls back into this setter with null, the call then finds
						// nothing to change and returns.
						this._Part_Alignment.Entity = null;
						previousValue.Part_Feature_Exts.Remove(this);
					}
					this._Part_Alignment.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Exts.Add(this);
						// The key field is written directly, bypassing Alignment_SID's setter and
						// its exception. No separate Alignment_SID change event is raised; only
						// Part_Alignment is reported.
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
		
		/// <summary>
		/// One-to-one link. Instead of using a collection, the setter clears the previous
		/// Part_Feature's Part_Feature_Ext and points the new one's at this. Assigning null resets
		/// Feature_SID to 0, since the primary key column is not nullable.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Feature_Ext", Storage="_Part_Feature", ThisKey="Feature_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Feature Part_Feature
		{
			get
			{
				return this._Part_Feature.Entity;
			}
			set
			{
				Part_Feature previousValue = this._Part_Feature.Entity;
				if (((previousValue != value) 
							|| (this._Part_Feature.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared first, so a call back into this setter from
						// previousValue.Part_Feature_Ext = null sees no change.
						this._Part_Feature.Entity = null;
						previousValue.Part_Feature_Ext = null;
					}
					this._Part_Feature.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Ext = this;
						this._Feature_SID = value.SID;
					}
					else
					{
						this._Feature_SID = default(int);
					}
					this.SendPropertyChanged("Part_Feature");
				}
			}
		}
		
		/// <summary>
		/// Centroid link. It follows the Part_Alignment pattern, using Point3D.Part_Feature_Exts
		/// and writing Centroid_SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Ext", Storage="_Point3D", ThisKey="Centroid_SID", OtherKey="SID", IsForeignKey=true)]
		public Point3D Point3D
		{
			get
			{
				return this._Point3D.Entity;
			}
			set
			{
				Point3D previousValue = this._Point3D.Entity;
				if (((previousValue != value) 
							|| (this._Point3D.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Point3D.Entity = null;
						previousValue.Part_Feature_Exts.Remove(this);
					}
					this._Point3D.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Exts.Add(this);
						this._Centroid_SID = value.SID;
					}
					else
					{
						this._Centroid_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Point3D");
				}
			}
		}
		
		/// <summary>
		/// End point link, using Point3D.Part_Feature_Exts1 and writing EndPoint_SID. Each Point3D
		/// association has its own collection on Point3D. One point can therefore be the centroid
		/// of one feature and the end point of another, and appear in both lists.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Ext1", Storage="_Point3D1", ThisKey="EndPoint_SID", OtherKey="SID", IsForeignKey=true)]
		public Point3D Point3D1
		{
			get
			{
				return this._Point3D1.Entity;
			}
			set
			{
				Point3D previousValue = this._Point3D1.Entity;
				if (((previousValue != value) 
							|| (this._Point3D1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Point3D1.Entity = null;
						previousValue.Part_Feature_Exts1.Remove(this);
					}
					this._Point3D1.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Exts1.Add(this);
						this._EndPoint_SID = value.SID;
					}
					else
					{
						this._EndPoint_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Point3D1");
				}
			}
		}
		
		/// <summary>
		/// Start point link, using Part_Feature_Exts2 and writing StartPoint_SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Ext2", Storage="_Point3D2", ThisKey="StartPoint_SID", OtherKey="SID", IsForeignKey=true)]
		public Point3D Point3D2
		{
			get
			{
				return this._Point3D2.Entity;
			}
			set
			{
				Point3D previousValue = this._Point3D2.Entity;
				if (((previousValue != value) 
							|| (this._Point3D2.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Point3D2.Entity = null;
						previousValue.Part_Feature_Exts2.Remove(this);
					}
					this._Point3D2.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Exts2.Add(this);
						this._StartPoint_SID = value.SID;
					}
					else
					{
						this._StartPoint_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Point3D2");
				}
			}
		}
		
		/// <summary>
		/// Leader line end point link, using Part_Feature_Exts3 and writing LeaderlineEndPoint_SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Ext3", Storage="_Point3D3", ThisKey="LeaderlineEndPoint_SID", OtherKey="SID", IsForeignKey=true)]
		public Point3D Point3D3
		{
			get
			{
				return this._Point3D3.Entity;
			}
			set
			{
				Point3D previousValue = this._Point3D3.Entity;
				if (((previousValue != value) 
							|| (this._Point3D3.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Point3D3.Entity = null;
						previousValue.Part_Feature_Exts3.Remove(this);
					}
					this._Point3D3.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Exts3.Add(this);
						this._LeaderlineEndPoint_SID = value.SID;
					}
					else
					{
						this._LeaderlineEndPoint_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Point3D3");
				}
			}
		}
		
		/// <summary>
		/// Vector link, using Vector3D.Part_Feature_Exts and writing Vector_SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Feature_Ext", Storage="_Vector3D", ThisKey="Vector_SID", OtherKey="SID", IsForeignKey=true)]
		public Vector3D Vector3D
		{
			get
			{
				return this._Vector3D.Entity;
			}
			set
			{
				Vector3D previousValue = this._Vector3D.Entity;
				if (((previousValue != value) 
							|| (this._Vector3D.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Vector3D.Entity = null;
						previousValue.Part_Feature_Exts.Remove(this);
					}
					this._Vector3D.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Exts.Add(this);
						this._Vector_SID = value.SID;
					}
					else
					{
						this._Vector_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Vector3D");
				}
			}
		}
		
		/// <summary>
		/// Leader line end vector link, using Vector3D.Part_Feature_Exts1 and writing
		/// LeaderlineEndVector_SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Feature_Ext1", Storage="_Vector3D1", ThisKey="LeaderlineEndVector_SID", OtherKey="SID", IsForeignKey=true)]
		public Vector3D Vector3D1
		{
			get
			{
				return this._Vector3D1.Entity;
			}
			set
			{
				Vector3D previousValue = this._Vector3D1.Entity;
				if (((previousValue != value) 
							|| (this._Vector3D1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Vector3D1.Entity = null;
						previousValue.Part_Feature_Exts1.Remove(this);
					}
					this._Vector3D1.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Exts1.Add(this);
						this._LeaderlineEndVector_SID = value.SID;
					}
					else
					{
						this._LeaderlineEndVector_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Vector3D1");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before every field write, scalar or association, with the shared empty-name
		/// arguments.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new arguments object per call carries the property name. Association setters pass the
		/// association name, not the name of the key column they also changed.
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
#pragma warning restore 1591
