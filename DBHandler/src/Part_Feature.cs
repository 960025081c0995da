/*
 * Maps one row of the dbo.Part_Feature table as a LINQ to SQL entity, with change notification and
 * associations to hit rows, dimension extension rows, a one-to-one extension row and a parent
 * Part. Every column setter raises PropertyChanging before writing and PropertyChanged after, but
 * only when the value actually differs. The association setters and the EntitySet attach/detach
 * callbacks keep both ends of each relationship in step. The helper methods test Feature_Type
 * against PcdMisObjectTypes values, and they read the extension row's points to choose which point
 * represents the feature.
 */
namespace DBHandler
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Feature")]
	public class Part_Feature : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared args instance with an empty property name is sent on every PropertyChanging,
		/// so listeners of that event cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key value; the database generates it on insert.
		/// </summary>
		private int _SID;
		
		/// <summary>
		/// Foreign key backing field; the Part setter writes it directly so that the key and the
		/// reference stay consistent.
		/// </summary>
		private System.Nullable<int> _Part_SID;
		
		private string _Feature_Name;
		
		private System.Nullable<int> _Feature_Type;
		
		private bool _Deleted;
		
		private System.Nullable<int> _CommandIndex;
		
		/// <summary>
		/// Children whose Feature_SID refers to this row's SID.
		/// </summary>
		private EntitySet<Feature_Hit> _Feature_Hits;
		
		/// <summary>
		/// The four Part_Dim_Feat_Ext sets are keyed on four different columns, Feature1_SID
		/// through Feature4_SID, so one dimension row can appear in several of these sets if it
		/// names this feature in more than one slot.
		/// </summary>
		private EntitySet<Part_Dim_Feat_Ext> _Part_Dim_Feat_Exts;

		private EntitySet<Part_Dim_Feat_Ext> _Part_Dim_Feat_Exts1;

		private EntitySet<Part_Dim_Feat_Ext> _Part_Dim_Feat_Exts2;

		private EntitySet<Part_Dim_Feat_Ext> _Part_Dim_Feat_Exts3;
		
		private EntitySet<Part_Feature_Hit> _Part_Feature_Hits;
		
		/// <summary>
		/// One-to-one extension row; the Point3D and Point3D3 values used by the point helpers are
		/// read through it.
		/// </summary>
		private EntityRef<Part_Feature_Ext> _Part_Feature_Ext;
		
		private EntityRef<Part> _Part;

		/// <summary>
		/// determines whether the feature is a plane by look up a defined feature type
		/// </summary>
		/// <returns>true if this feature is a plane</returns>
		public bool IsFeaturePlane()
		{
			// Feature_Type is nullable, and a lifted == against a null value gives false, so a
			// feature with no type is never a plane.
			if (
				Feature_Type == (int)PcdMisObjectTypes.AUTO_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.LASER_PLANE_FEATURE ||
				Feature_Type == (int)PcdMisObjectTypes.MEASURED_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_BFRE_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_BF_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_REV_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_MID_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_CAST_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_OFF_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_ALN_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_PRTO_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_PLTO_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_HIPNT_PLANE ||
				Feature_Type == (int)PcdMisObjectTypes.CONTACT_PLANE_FEATURE
				)
				return true;
			// Reached for null and for every type value not listed above.
			return false;
		}

		/// <summary>
		/// determines whether the feature is a line by look up a defined feature type
		/// </summary>
		/// <returns>true if this feature is a line</returns>
		public bool IsFeatureLine()
		{
			// The list includes DIMENSION_PROFILE_LINE as well as the measured, constructed, auto,
			// vision, laser and contact line types; a null type gives false.
			if (
				Feature_Type == (int)PcdMisObjectTypes.MEASURED_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.VISION_LINE_FEATURE ||
				Feature_Type == (int)PcdMisObjectTypes.LASER_LINE_FEATURE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_SCAN_SEG_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_BFRE_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_BF_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_PROJ_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_REV_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_MID_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_CAST_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_INT_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_OFF_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_ALN_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_PRTO_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONST_PLTO_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.AUTO_LINE ||
				Feature_Type == (int)PcdMisObjectTypes.CONTACT_LINE_FEATURE ||
				Feature_Type == (int)PcdMisObjectTypes.DIMENSION_PROFILE_LINE
				)
				return true;
			return false;
		}

		/// <summary>
		/// determines whether the feature is valid
		/// </summary>
		/// <returns>true if the feature is valid</returns>
		public bool IsFeatureValid()
		{
			// Reading Part_Feature_Ext goes through the EntityRef, which may load the extension
			// row on first access when deferred loading is active.
			if (Part_Feature_Ext != null)
				return true;
			return false;
		}

		/// <summary>
		/// determines whether this feature has a valid part_feature_ext and 
		/// a valid point3d underneath
		/// </summary>
		/// <returns>true if this feature has valid point3d</returns>
		public bool IsFeaturePointValid()
		{
			// The && short-circuits, so Point3D is only read after the extension is known to be
			// non-null.
			if (IsFeatureValid() && Part_Feature_Ext.Point3D != null)
				return true;
			return false;
		}
		
		/// <summary>
		/// determines whether this feature has valid feature hits;
		/// valid feature hits have to have at least one hit in it
		/// </summary>
		/// <returns>true if this feature has at least one feature hit</returns>
		public bool IsFeatureHitsValid()
		{
			// This counts Part_Feature_Hits, not Feature_Hits. Count() enumerates the EntitySet
			// and may load it from the database. A feature with an extension but zero hit rows
			// returns false.
			if (IsFeatureValid() && Part_Feature_Hits != null && Part_Feature_Hits.Count() > 0)
				return true;
			return false;
		}

		/// <summary>
		/// whether the feature has a valid point for the end of a leader line
		/// </summary>
		/// <returns>true if this feature has a leader line end point</returns>
		private bool IsLeaderLineEndPointValid()
		{
			// Point3D3 is the value that GetFeaturePoint3D treats as the leader line end point.
			if (
				IsFeatureValid() && 
				Part_Feature_Ext.Point3D3 != null)
				return true;
			return false;
		}

		/// <summary>
		/// returns the leader line end point if valid, otherwise the feature point
		/// </summary>
		/// <returns>null or a valid point 3d</returns>
		public Point3D GetFeaturePoint3D()
		{
			// The leader line end point wins over the feature point. If the extension has both
			// points set, Point3D3 is returned. If only Point3D is set, Point3D is returned. If
			// there is no extension row, or neither point is set, the result is null.
			if (IsLeaderLineEndPointValid())
				return Part_Feature_Ext.Point3D3;
			else if (IsFeaturePointValid())
				return Part_Feature_Ext.Point3D;
			return null;
		}

		public Part_Feature()
		{
			// Each EntitySet gets attach/detach callbacks, so adding a child to a set or removing
			// it sets or clears that child's back-reference to this feature.
			this._Feature_Hits = new EntitySet<Feature_Hit>(new Action<Feature_Hit>(this.attach_Feature_Hits), new Action<Feature_Hit>(this.detach_Feature_Hits));
			this._Part_Dim_Feat_Exts = new EntitySet<Part_Dim_Feat_Ext>(new Action<Part_Dim_Feat_Ext>(this.attach_Part_Dim_Feat_Exts), new Action<Part_Dim_Feat_Ext>(this.detach_Part_Dim_Feat_Exts));
			this._Part_Dim_Feat_Exts1 = new EntitySet<Part_Dim_Feat_Ext>(new Action<Part_Dim_Feat_Ext>(this.attach_Part_Dim_Feat_Exts1), new Action<Part_Dim_Feat_Ext>(this.detach_Part_Dim_Feat_Exts1));
			this._Part_Dim_Feat_Exts2 = new EntitySet<Part_Dim_Feat_Ext>(new Action<Part_Dim_Feat_Ext>(this.attach_Part_Dim_Feat_Exts2), new Action<Part_Dim_Feat_Ext>(this.detach_Part_Dim_Feat_Exts2));
			this._Part_Dim_Feat_Exts3 = new EntitySet<Part_Dim_Feat_Ext>(new Action<Part_Dim_Feat_Ext>(this.attach_Part_Dim_Feat_Exts3), new Action<Part_Dim_Feat_Ext>(this.detach_Part_Dim_Feat_Exts3));
			this._Part_Feature_Hits = new EntitySet<Part_Feature_Hit>(new Action<Part_Feature_Hit>(this.attach_Part_Feature_Hits), new Action<Part_Feature_Hit>(this.detach_Part_Feature_Hits));
			// A default EntityRef has no loaded or assigned value, which the Part_Feature_Ext and
			// Part setters check on their first assignment.
			this._Part_Feature_Ext = default(EntityRef<Part_Feature_Ext>);
			this._Part = default(EntityRef<Part>);
		}
		
		/// <summary>
		/// AutoSync.OnInsert makes LINQ to SQL read the generated identity back into SID after the
		/// row is inserted.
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
				// Assigning the same value again raises no events, so the row is not marked as
				// changed.
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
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
					// Once Part has been loaded or assigned, changing the raw key throws
					// ForeignKeyReferenceAlreadyHasValueException; reassign the Part property
					// instead.
					if (this._Part.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Part_SID = value;
					this.SendPropertyChanged("Part_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Feature_Name", DbType="NVarChar(80)")]
		public string Feature_Name
		{
			get
			{
				return this._Feature_Name;
			}
			set
			{
				// String != compares by value, so assigning an equal string raises no events.
				if ((this._Feature_Name != value))
				{
					this.SendPropertyChanging();
					this._Feature_Name = value;
					this.SendPropertyChanged("Feature_Name");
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
					this.SendPropertyChanging();
					this._Feature_Type = value;
					this.SendPropertyChanged("Feature_Type");
				}
			}
		}
		
		/// <summary>
		/// Mapped to a NOT NULL bit column; a new instance starts as false.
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
					this.SendPropertyChanging();
					this._Deleted = value;
					this.SendPropertyChanged("Deleted");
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
					this.SendPropertyChanging();
					this._CommandIndex = value;
					this.SendPropertyChanged("CommandIndex");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Feature_Hit", Storage="_Feature_Hits", ThisKey="SID", OtherKey="Feature_SID")]
		public EntitySet<Feature_Hit> Feature_Hits
		{
			get
			{
				return this._Feature_Hits;
			}
			set
			{
				// Assign replaces the contents of the existing set; the field keeps the same
				// EntitySet instance that the constructor created with its callbacks.
				this._Feature_Hits.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Dim_Feat_Ext", Storage="_Part_Dim_Feat_Exts", ThisKey="SID", OtherKey="Feature1_SID")]
		public EntitySet<Part_Dim_Feat_Ext> Part_Dim_Feat_Exts
		{
			get
			{
				return this._Part_Dim_Feat_Exts;
			}
			set
			{
				this._Part_Dim_Feat_Exts.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Dim_Feat_Ext1", Storage="_Part_Dim_Feat_Exts1", ThisKey="SID", OtherKey="Feature2_SID")]
		public EntitySet<Part_Dim_Feat_Ext> Part_Dim_Feat_Exts1
		{
			get
			{
				return this._Part_Dim_Feat_Exts1;
			}
			set
			{
				this._Part_Dim_Feat_Exts1.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Dim_Feat_Ext2", Storage="_Part_Dim_Feat_Exts2", ThisKey="SID", OtherKey="Feature3_SID")]
		public EntitySet<Part_Dim_Feat_Ext> Part_Dim_Feat_Exts2
		{
			get
			{
				return this._Part_Dim_Feat_Exts2;
			}
			set
			{
				this._Part_Dim_Feat_Exts2.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Dim_Feat_Ext3", Storage="_Part_Dim_Feat_Exts3", ThisKey="SID", OtherKey="Feature4_SID")]
		public EntitySet<Part_Dim_Feat_Ext> Part_Dim_Feat_Exts3
		{
			get
			{
				return this._Part_Dim_Feat_Exts3;
			}
			set
			{
				this._Part_Dim_Feat_Exts3.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Feature_Hit", Storage="_Part_Feature_Hits", ThisKey="SID", OtherKey="Part_Feature_SID")]
		public EntitySet<Part_Feature_Hit> Part_Feature_Hits
		{
			get
			{
				return this._Part_Feature_Hits;
			}
			set
			{
				this._Part_Feature_Hits.Assign(value);
			}
		}
		
		/// <summary>
		/// IsForeignKey=false means the key sits in the extension row's Feature_SID column, so this
		/// setter changes no key column of its own.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Feature_Ext", Storage="_Part_Feature_Ext", ThisKey="SID", OtherKey="Feature_SID", IsUnique=true, IsForeignKey=false)]
		public Part_Feature_Ext Part_Feature_Ext
		{
			get
			{
				return this._Part_Feature_Ext.Entity;
			}
			set
			{
				Part_Feature_Ext previousValue = this._Part_Feature_Ext.Entity;
				// The body also runs when nothing is loaded yet, so a first assignment of null
				// still counts as an assignment.
				if (((previousValue != value) 
							|| (this._Part_Feature_Ext.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// This side is cleared before the old extension's back-reference is reset, so
					// while that reset runs this feature no longer points at the old row.
					if ((previousValue != null))
					{
						this._Part_Feature_Ext.Entity = null;
						previousValue.Part_Feature = null;
					}
					this._Part_Feature_Ext.Entity = value;
					if ((value != null))
					{
						value.Part_Feature = this;
					}
					this.SendPropertyChanged("Part_Feature_Ext");
				}
			}
		}
		
		/// <summary>
		/// IsForeignKey=true: this row's Part_SID holds the key that refers to Part.SID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Part_Feature", Storage="_Part", ThisKey="Part_SID", OtherKey="SID", IsForeignKey=true)]
		public Part Part
		{
			get
			{
				return this._Part.Entity;
			}
			set
			{
				Part previousValue = this._Part.Entity;
				if (((previousValue != value) 
							|| (this._Part.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Part.Entity = null;
						// The feature is moved between the old and new parent's Part_Features
						// collections so that both sides of the relationship agree.
						previousValue.Part_Features.Remove(this);
					}
					this._Part.Entity = value;
					if ((value != null))
					{
						value.Part_Features.Add(this);
						// The key is written to the field rather than the Part_SID property, which
						// would throw here because _Part now has an assigned value. For example,
						// assigning a Part whose SID is 7 sets Part_SID to 7, and assigning null
						// clears Part_SID to null.
						this._Part_SID = value.SID;
					}
					else
					{
						this._Part_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Part");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before any field is written, so a change tracker that listens to it can record
		/// the original state first.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A fresh args object carrying the property name is built on each call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called by the Feature_Hits EntitySet when a hit is added, so the hit's own Part_Feature
		/// reference points at this feature.
		/// </summary>
		private void attach_Feature_Hits(Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature = this;
		}
		
		/// <summary>
		/// Called on removal; clearing the hit's back-reference disconnects it from this feature.
		/// </summary>
		private void detach_Feature_Hits(Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature = null;
		}
		
		/// <summary>
		/// The unnumbered set maps to the child's Part_Feature reference (Feature1_SID).
		/// </summary>
		private void attach_Part_Dim_Feat_Exts(Part_Dim_Feat_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature = this;
		}
		
		private void detach_Part_Dim_Feat_Exts(Part_Dim_Feat_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature = null;
		}

		/// <summary>
		/// Set 1 maps to the child's Part_Feature1 reference (Feature2_SID); a dimension row can
		/// hold this feature in several slots independently.
		/// </summary>
		private void attach_Part_Dim_Feat_Exts1(Part_Dim_Feat_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature1 = this;
		}

		private void detach_Part_Dim_Feat_Exts1(Part_Dim_Feat_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature1 = null;
		}

		/// <summary>
		/// Set 2 maps to the child's Part_Feature2 reference (Feature3_SID).
		/// </summary>
		private void attach_Part_Dim_Feat_Exts2(Part_Dim_Feat_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature2 = this;
		}

		private void detach_Part_Dim_Feat_Exts2(Part_Dim_Feat_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature2 = null;
		}

		/// <summary>
		/// Set 3 maps to the child's Part_Feature3 reference (Feature4_SID).
		/// </summary>
		private void attach_Part_Dim_Feat_Exts3(Part_Dim_Feat_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature3 = this;
		}

		private void detach_Part_Dim_Feat_Exts3(Part_Dim_Feat_Ext entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature3 = null;
		}
		
		/// <summary>
		/// Keeps each Part_Feature_Hit's back-reference in step with the Part_Feature_Hits set that
		/// IsFeatureHitsValid counts.
		/// </summary>
		private void attach_Part_Feature_Hits(Part_Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature = this;
		}
		
		private void detach_Part_Feature_Hits(Part_Feature_Hit entity)
		{
			this.SendPropertyChanging();
			entity.Part_Feature = null;
		}
	}
}
#pragma warning restore 1591
