/*
 * Maps one row of dbo.Part_Feature_Hit to a LINQ to SQL entity and adds two read helpers for its
 * coordinates. Each column has a backing field and a property that raises PropertyChanging and
 * PropertyChanged only when the value really changes. Six associations link the row to a
 * theoretical and a measured Point3D, a theoretical and a measured Vector3D, a Part_Feature and a
 * Transaction. Their setters keep the foreign key field and the other side's collection in step.
 * GetHitData reads one coordinate of either point, and GetHitDeviation builds on it to give
 * measured minus theoretical.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using System;

namespace DBHandler
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Feature_Hit")]
	public class Part_Feature_Hit : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is sent with every PropertyChanging, so
		/// those handlers cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Part_Feature_SID;
		
		/// <summary>
		/// These four keys point to the geometry rows; null means no point or vector is linked in
		/// that role.
		/// </summary>
		private System.Nullable<int> _TheoPoint_SID;
		
		private System.Nullable<int> _TheoVector_SID;
		
		private System.Nullable<int> _MeasPoint_SID;
		
		private System.Nullable<int> _MeasVector_SID;
		
		private string _LearnMode;
		
		private bool _UseTheoVector;
		
		private System.Nullable<int> _Transaction_SID;
		
		private System.Nullable<int> _HitIndex;
		
		/// <summary>
		/// _Point3D is the theoretical point, keyed by TheoPoint_SID, and _Point3D1 is the measured
		/// one, keyed by MeasPoint_SID, as the association attributes below map them.
		/// </summary>
		private EntityRef<Point3D> _Point3D;
		
		private EntityRef<Point3D> _Point3D1;
		
		/// <summary>
		/// Vectors are split the same way: _Vector3D follows TheoVector_SID and _Vector3D1 follows
		/// MeasVector_SID.
		/// </summary>
		private EntityRef<Vector3D> _Vector3D;
		
		private EntityRef<Vector3D> _Vector3D1;
		
		private EntityRef<Part_Feature> _Part_Feature;
		
		private EntityRef<Transaction> _Transaction;
		
		/// <summary>
		/// this function will read the hit data out if it does exist in database.
		/// </summary>
		/// <param name="axisName">X,Y,Z</param>
		public double GetHitData(string axisName, bool bNominalData)
		{
			// Axis names are compared without case under the current culture, so "x" and "X" both
			// select this branch.
			if (String.Equals("X", axisName, StringComparison.CurrentCultureIgnoreCase))
			{
				// True reads the theoretical point Point3D and false the measured point Point3D1.
				// A null coordinate reads as 0.0, but a missing point itself throws a
				// NullReferenceException.
				if (bNominalData)
				{
					return Point3D.X ?? 0.0;
				}
				else
				{
					return Point3D1.X ?? 0.0;
				}
			}
			else if (String.Equals("Y", axisName, StringComparison.CurrentCultureIgnoreCase))
			{
				if (bNominalData)
				{
					return Point3D.Y ?? 0.0;
				}
				else
				{
					return Point3D1.Y ?? 0.0;
				}
			}
			else if (String.Equals("Z", axisName, StringComparison.CurrentCultureIgnoreCase))
			{
				if (bNominalData)
				{
					return Point3D.Z ?? 0.0;
				}
				else
				{
					return Point3D1.Z ?? 0.0;
				}
			}
			// Any other axis name, null included, falls through to 0.0.
			return 0.0;
		}

		/// <summary>
		/// Returns measured minus theoretical for X, Y or Z, a value from the helper library for T,
		/// and 0.0 for any other name.
		/// </summary>
		public double GetHitDeviation(string axisName)
		{
			if (String.Equals("X", axisName, StringComparison.CurrentCultureIgnoreCase)
				|| String.Equals("Y", axisName, StringComparison.CurrentCultureIgnoreCase)
				|| String.Equals("Z", axisName, StringComparison.CurrentCultureIgnoreCase))
			{
				// Both reads go through GetHitData, so null coordinates count as 0.0. Example:
				// measured X 10.3 against theoretical 10.0 gives about 0.3, while a null measured
				// X against theoretical 10.0 gives -10.0.
				double measureData = this.GetHitData(axisName, false);
				double theoryData = this.GetHitData(axisName, true);
				return measureData - theoryData;
			}
			if (String.Equals("T", axisName, StringComparison.CurrentCultureIgnoreCase))
			{
				// T passes the theoretical point, the measured point and the theoretical vector,
				// each converted first; the measured vector is not passed.
				return Net.DalbeTor.SOLLETIX.Datapage.HelperLib.MathUtils.CalculateFeatureTValue(this.Point3D.Convert(), this.Point3D1.Convert(), this.Vector3D.Convert());
			}
			return 0.0;
		}
		
		
		/// <summary>
		/// Every association starts as an empty EntityRef, so HasLoadedOrAssignedValue stays false
		/// until an entity is loaded or assigned.
		/// </summary>
		public Part_Feature_Hit()
		{
			this._Point3D = default(EntityRef<Point3D>);
			this._Point3D1 = default(EntityRef<Point3D>);
			this._Vector3D = default(EntityRef<Vector3D>);
			this._Vector3D1 = default(EntityRef<Vector3D>);
			this._Part_Feature = default(EntityRef<Part_Feature>);
			this._Transaction = default(EntityRef<Transaction>);
		}
		
		/// <summary>
		/// SID is an identity column filled by the database; AutoSync.OnInsert reads the generated
		/// value back into this object after an insert.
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
				// Setting a property to its current value raises no events.
				if ((this._SID != value))
				{
					this.SendPropertyChanging();
					this._SID = value;
					this.SendPropertyChanged("SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_Feature_SID", DbType="Int NOT NULL")]
		public int Part_Feature_SID
		{
			get
			{
				return this._Part_Feature_SID;
			}
			set
			{
				if ((this._Part_Feature_SID != value))
				{
					// Once the Part_Feature reference is loaded or assigned, this key can no
					// longer be set directly; assigning Part_Feature instead rewrites the field.
					if (this._Part_Feature.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Part_Feature_SID = value;
					this.SendPropertyChanged("Part_Feature_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TheoPoint_SID", DbType="Int")]
		public System.Nullable<int> TheoPoint_SID
		{
			get
			{
				return this._TheoPoint_SID;
			}
			set
			{
				if ((this._TheoPoint_SID != value))
				{
					// The same rule holds for every key below that has an association: each setter
					// throws once its matching reference holds a value.
					if (this._Point3D.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TheoPoint_SID = value;
					this.SendPropertyChanged("TheoPoint_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TheoVector_SID", DbType="Int")]
		public System.Nullable<int> TheoVector_SID
		{
			get
			{
				return this._TheoVector_SID;
			}
			set
			{
				if ((this._TheoVector_SID != value))
				{
					if (this._Vector3D.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TheoVector_SID = value;
					this.SendPropertyChanged("TheoVector_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MeasPoint_SID", DbType="Int")]
		public System.Nullable<int> MeasPoint_SID
		{
			get
			{
				return this._MeasPoint_SID;
			}
			set
			{
				if ((this._MeasPoint_SID != value))
				{
					if (this._Point3D1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MeasPoint_SID = value;
					this.SendPropertyChanged("MeasPoint_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MeasVector_SID", DbType="Int")]
		public System.Nullable<int> MeasVector_SID
		{
			get
			{
				return this._MeasVector_SID;
			}
			set
			{
				if ((this._MeasVector_SID != value))
				{
					if (this._Vector3D1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MeasVector_SID = value;
					this.SendPropertyChanged("MeasVector_SID");
				}
			}
		}
		
		/// <summary>
		/// The column holds up to 80 characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LearnMode", DbType="VarChar(80)")]
		public string LearnMode
		{
			get
			{
				return this._LearnMode;
			}
			set
			{
				if ((this._LearnMode != value))
				{
					this.SendPropertyChanging();
					this._LearnMode = value;
					this.SendPropertyChanged("LearnMode");
				}
			}
		}
		
		/// <summary>
		/// Bit NOT NULL maps to a plain bool, so a new hit starts with false.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UseTheoVector", DbType="Bit NOT NULL")]
		public bool UseTheoVector
		{
			get
			{
				return this._UseTheoVector;
			}
			set
			{
				if ((this._UseTheoVector != value))
				{
					this.SendPropertyChanging();
					this._UseTheoVector = value;
					this.SendPropertyChanged("UseTheoVector");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Transaction_SID", DbType="Int")]
		public System.Nullable<int> Transaction_SID
		{
			get
			{
				return this._Transaction_SID;
			}
			set
			{
				if ((this._Transaction_SID != value))
				{
					if (this._Transaction.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Transaction_SID = value;
					this.SendPropertyChanged("Transaction_SID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HitIndex", DbType="Int")]
		public System.Nullable<int> HitIndex
		{
			get
			{
				return this._HitIndex;
			}
			set
			{
				if ((this._HitIndex != value))
				{
					this.SendPropertyChanging();
					this._HitIndex = value;
					this.SendPropertyChanged("HitIndex");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Hit", Storage="_Point3D", ThisKey="TheoPoint_SID", OtherKey="SID", IsForeignKey=true)]
		public Point3D Point3D
		{
			get
			{
				return this._Point3D.Entity;
			}
			set
			{
				Point3D previousValue = this._Point3D.Entity;
				// The body runs when the entity differs or the reference was never loaded or
				// assigned, so even a first assignment of null goes through and marks the
				// reference as assigned.
				if (((previousValue != value) 
							|| (this._Point3D.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// Because the reference is cleared before Remove, any nested call to this
					// setter during Remove finds no previous value.
					if ((previousValue != null))
					{
						this._Point3D.Entity = null;
						previousValue.Part_Feature_Hits.Remove(this);
					}
					this._Point3D.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Hits.Add(this);
						// The key field is written directly, which skips the TheoPoint_SID setter
						// and its exception.
						this._TheoPoint_SID = value.SID;
					}
					else
					{
						// Unlinking leaves TheoPoint_SID null.
						this._TheoPoint_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Point3D");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Feature_Hit1", Storage="_Point3D1", ThisKey="MeasPoint_SID", OtherKey="SID", IsForeignKey=true)]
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
						// Measured links are kept in the point's Part_Feature_Hits1 and
						// theoretical links in Part_Feature_Hits, so one point can serve both
						// roles on separate lists.
						previousValue.Part_Feature_Hits1.Remove(this);
					}
					this._Point3D1.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Hits1.Add(this);
						this._MeasPoint_SID = value.SID;
					}
					else
					{
						this._MeasPoint_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Point3D1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Feature_Hit", Storage="_Vector3D", ThisKey="TheoVector_SID", OtherKey="SID", IsForeignKey=true)]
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
						previousValue.Part_Feature_Hits.Remove(this);
					}
					this._Vector3D.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Hits.Add(this);
						this._TheoVector_SID = value.SID;
					}
					else
					{
						this._TheoVector_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Vector3D");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Feature_Hit1", Storage="_Vector3D1", ThisKey="MeasVector_SID", OtherKey="SID", IsForeignKey=true)]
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
						// The measured vector likewise uses the vector's Part_Feature_Hits1 list,
						// apart from the theoretical vector's Part_Feature_Hits.
						previousValue.Part_Feature_Hits1.Remove(this);
					}
					this._Vector3D1.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Hits1.Add(this);
						this._MeasVector_SID = value.SID;
					}
					else
					{
						this._MeasVector_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Vector3D1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Feature_Part_Feature_Hit", Storage="_Part_Feature", ThisKey="Part_Feature_SID", OtherKey="SID", IsForeignKey=true)]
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
						this._Part_Feature.Entity = null;
						previousValue.Part_Feature_Hits.Remove(this);
					}
					this._Part_Feature.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Hits.Add(this);
						this._Part_Feature_SID = value.SID;
					}
					else
					{
						// Part_Feature_SID is NOT NULL, so unlinking sets it to 0 rather than
						// null.
						this._Part_Feature_SID = default(int);
					}
					this.SendPropertyChanged("Part_Feature");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transaction_Part_Feature_Hit", Storage="_Transaction", ThisKey="Transaction_SID", OtherKey="SID", IsForeignKey=true)]
		public Transaction Transaction
		{
			get
			{
				return this._Transaction.Entity;
			}
			set
			{
				// The Transaction link follows the same detach-then-attach order as the other
				// associations.
				Transaction previousValue = this._Transaction.Entity;
				if (((previousValue != value) 
							|| (this._Transaction.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Transaction.Entity = null;
						previousValue.Part_Feature_Hits.Remove(this);
					}
					this._Transaction.Entity = value;
					if ((value != null))
					{
						value.Part_Feature_Hits.Add(this);
						this._Transaction_SID = value.SID;
					}
					else
					{
						this._Transaction_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Transaction");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				// Handlers receive the shared empty-name args; nothing is raised when no handler
				// is attached.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// Each change notification gets a new args object carrying the property's name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
