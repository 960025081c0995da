// This is a generated file.
namespace DBHandler
{
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	
	
	/// <summary>
	/// Maps each instance to one row of the dbo.Part_Dim_Feat_Profile table through LINQ to SQL
	/// attributes. Each setter raises PropertyChanging before a real change and PropertyChanged
	/// after it, so a DataContext tracking the object can record the edit.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Part_Dim_Feat_Profile")]
	public class Part_Dim_Feat_Profile : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared args object with an empty property name is passed to every
		/// PropertyChanging event. Subscribers therefore learn that some property is about to
		/// change, but not which one.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SID;
		
		private int _Transaction_SID;
		
		private int _Part_Dim_Feat_SID;
		
		/// <summary>
		/// The four nullable key fields pair with the EntityRef fields below: _TheoPoint_SID with
		/// _Point3D, _MeasPoint_SID with _Point3D1, _TheoVector_SID with _Vector3D, and
		/// _MeasVector_SID with _Vector3D1. A null key means the column holds NULL and there is no
		/// linked row.
		/// </summary>
		private System.Nullable<int> _TheoPoint_SID;
		
		private System.Nullable<int> _TheoVector_SID;
		
		private System.Nullable<int> _MeasPoint_SID;
		
		private System.Nullable<int> _MeasVector_SID;
		
		private System.Nullable<double> _Deviation;
		
		private int _ProfileIndex;

		/// <summary>
		/// Each EntityRef holds the related entity for one foreign key. Its
		/// HasLoadedOrAssignedValue flag decides whether the matching raw key may still be set
		/// directly.
		/// </summary>
		private EntityRef<Part_Dim_Feat> _Part_Dim_Feat;

		private EntityRef<Point3D> _Point3D;

		private EntityRef<Point3D> _Point3D1;

		private EntityRef<Vector3D> _Vector3D;

		private EntityRef<Vector3D> _Vector3D1;

		private EntityRef<Transaction> _Transaction;
		
		/// <summary>
		/// Resets every reference to its default, which is neither loaded nor assigned. Until one
		/// of them is loaded or set, each raw key setter can still write its key.
		/// </summary>
		public Part_Dim_Feat_Profile()
		{
			this._Part_Dim_Feat = default(EntityRef<Part_Dim_Feat>);
			this._Point3D = default(EntityRef<Point3D>);
			this._Point3D1 = default(EntityRef<Point3D>);
			this._Vector3D = default(EntityRef<Vector3D>);
			this._Vector3D1 = default(EntityRef<Vector3D>);
			this._Transaction = default(EntityRef<Transaction>);
		}
		
		/// <summary>
		/// The database assigns SID as an identity value. AutoSync.OnInsert copies the new value
		/// back into _SID after the row is inserted, so it is only meaningful once the row has been
		/// submitted.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Transaction_SID", DbType="Int NOT NULL")]
		public int Transaction_SID
		{
			get
			{
				return this._Transaction_SID;
			}
			set
			{
				if ((this._Transaction_SID != value))
				{
					// Once the Transaction entity has been loaded or assigned, changing the raw
					// key would leave key and entity disagreeing, so the setter throws. To change
					// it at that point, assign the Transaction property, which also updates the
					// key.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Part_Dim_Feat_SID", DbType="Int NOT NULL")]
		public int Part_Dim_Feat_SID
		{
			get
			{
				return this._Part_Dim_Feat_SID;
			}
			set
			{
				if ((this._Part_Dim_Feat_SID != value))
				{
					// The same guard applies here: after Part_Dim_Feat is loaded or assigned, the
					// key can only change through that association property.
					if (this._Part_Dim_Feat.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._Part_Dim_Feat_SID = value;
					this.SendPropertyChanged("Part_Dim_Feat_SID");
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
				// Nullable comparison counts null against a number as a change and null against
				// null as no change. Assigning null twice therefore raises no events the second
				// time.
				if ((this._TheoPoint_SID != value))
				{
					// This key is tied to the Point3D property, not to Point3D1. Each nullable key
					// is guarded by its own EntityRef.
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
					// MeasPoint_SID is guarded by _Point3D1, the second Point3D reference, so the
					// measured and theoretical points can be set independently.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Deviation", DbType="Float")]
		public System.Nullable<double> Deviation
		{
			get
			{
				return this._Deviation;
			}
			set
			{
				// Deviation has no foreign key and no guard. GetPointDeviation returns it for axis
				// T, reading null as 0.
				if ((this._Deviation != value))
				{
					this.SendPropertyChanging();
					this._Deviation = value;
					this.SendPropertyChanged("Deviation");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfileIndex", DbType="Int NOT NULL")]
		public int ProfileIndex
		{
			get
			{
				return this._ProfileIndex;
			}
			set
			{
				if ((this._ProfileIndex != value))
				{
					this.SendPropertyChanging();
					this._ProfileIndex = value;
					this.SendPropertyChanged("ProfileIndex");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Part_Dim_Feat_Part_Dim_Feat_Profile", Storage="_Part_Dim_Feat", ThisKey="Part_Dim_Feat_SID", OtherKey="SID", IsForeignKey=true)]
		public Part_Dim_Feat Part_Dim_Feat
		{
			get
			{
				return this._Part_Dim_Feat.Entity;
			}
			set
			{
				// The setter still runs when the same value is assigned if the reference was never
				// loaded or assigned. That way even a first assignment of null marks the reference
				// as assigned and blocks later raw key edits.
				Part_Dim_Feat previousValue = this._Part_Dim_Feat.Entity;
				if (((previousValue != value) 
							|| (this._Part_Dim_Feat.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The old parent is detached before the reference changes. The entity is
						// cleared before this profile is removed from the old parent's
						// Part_Dim_Feat_Profiles collection.
						this._Part_Dim_Feat.Entity = null;
						previousValue.Part_Dim_Feat_Profiles.Remove(this);
					}
					this._Part_Dim_Feat.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feat_Profiles.Add(this);
						// The key is copied from the parent's SID at the time of assignment,
						// keeping Part_Dim_Feat_SID equal to the linked row's key.
						this._Part_Dim_Feat_SID = value.SID;
					}
					else
					{
						// Assigning null sets the key to 0, even though the column is NOT NULL.
						this._Part_Dim_Feat_SID = default(int);
					}
					this.SendPropertyChanged("Part_Dim_Feat");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Dim_Feat_Profile", Storage="_Point3D", ThisKey="TheoPoint_SID", OtherKey="SID", IsForeignKey=true)]
		public Point3D Point3D
		{
			get
			{
				return this._Point3D.Entity;
			}
			set
			{
				// Same pattern as Part_Dim_Feat, but the key written is TheoPoint_SID, and null
				// gives a null key rather than 0.
				Point3D previousValue = this._Point3D.Entity;
				if (((previousValue != value) 
							|| (this._Point3D.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Point3D.Entity = null;
						previousValue.Part_Dim_Feat_Profiles.Remove(this);
					}
					this._Point3D.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feat_Profiles.Add(this);
						this._TheoPoint_SID = value.SID;
					}
					else
					{
						this._TheoPoint_SID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Point3D");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Point3D_Part_Dim_Feat_Profile1", Storage="_Point3D1", ThisKey="MeasPoint_SID", OtherKey="SID", IsForeignKey=true)]
		public Point3D Point3D1
		{
			get
			{
				return this._Point3D1.Entity;
			}
			set
			{
				// Point3D1 links through MeasPoint_SID and registers in the point's
				// Part_Dim_Feat_Profiles1 collection. Point3D uses Part_Dim_Feat_Profiles, so one
				// Point3D can be both the theoretical and the measured point of different
				// profiles.
				Point3D previousValue = this._Point3D1.Entity;
				if (((previousValue != value) 
							|| (this._Point3D1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Point3D1.Entity = null;
						previousValue.Part_Dim_Feat_Profiles1.Remove(this);
					}
					this._Point3D1.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feat_Profiles1.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Dim_Feat_Profile", Storage="_Vector3D", ThisKey="TheoVector_SID", OtherKey="SID", IsForeignKey=true)]
		public Vector3D Vector3D
		{
			get
			{
				return this._Vector3D.Entity;
			}
			set
			{
				// Vector3D writes TheoVector_SID and uses the vector's Part_Dim_Feat_Profiles
				// collection. Vector3D1, below, writes MeasVector_SID and uses
				// Part_Dim_Feat_Profiles1.
				Vector3D previousValue = this._Vector3D.Entity;
				if (((previousValue != value) 
							|| (this._Vector3D.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Vector3D.Entity = null;
						previousValue.Part_Dim_Feat_Profiles.Remove(this);
					}
					this._Vector3D.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feat_Profiles.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vector3D_Part_Dim_Feat_Profile1", Storage="_Vector3D1", ThisKey="MeasVector_SID", OtherKey="SID", IsForeignKey=true)]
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
						previousValue.Part_Dim_Feat_Profiles1.Remove(this);
					}
					this._Vector3D1.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feat_Profiles1.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transaction_Part_Dim_Feat_Profile", Storage="_Transaction", ThisKey="Transaction_SID", OtherKey="SID", IsForeignKey=true)]
		public Transaction Transaction
		{
			get
			{
				return this._Transaction.Entity;
			}
			set
			{
				Transaction previousValue = this._Transaction.Entity;
				if (((previousValue != value) 
							|| (this._Transaction.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Transaction.Entity = null;
						previousValue.Part_Dim_Feat_Profiles.Remove(this);
					}
					this._Transaction.Entity = value;
					if ((value != null))
					{
						value.Part_Dim_Feat_Profiles.Add(this);
						this._Transaction_SID = value.SID;
					}
					else
					{
						// Clearing the Transaction sets Transaction_SID to 0, since this key is a
						// non-nullable int.
						this._Transaction_SID = default(int);
					}
					this.SendPropertyChanged("Transaction");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			// The handler is checked for null first, so raising the event with no subscribers does
			// nothing.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// A new args object carrying the property name is built for each change. This
				// differs from the shared empty-name args used for PropertyChanging.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Axis names X, Y and Z are matched ignoring case under the current culture. bNominalData
		/// true reads the theoretical point (Point3D, via TheoPoint_SID); false reads the measured
		/// point (Point3D1, via MeasPoint_SID). A null coordinate returns 0. For example, axis "y"
		/// with nominal true and Point3D.Y of 2.5 returns 2.5.
		/// </summary>
		public double GetPointData(string axisName, bool bNominalData)
		{
			if (string.Equals("X", axisName, StringComparison.CurrentCultureIgnoreCase))
			{
				return bNominalData == true ? this.Point3D.X ?? 0.0d : this.Point3D1.X ?? 0.0d; 
			}
			else if (string.Equals("Y", axisName, StringComparison.CurrentCultureIgnoreCase))
			{
				return bNominalData == true ? this.Point3D.Y ?? 0.0d: this.Point3D1.Y ?? 0.0d;
			}
			else if (string.Equals("Z", axisName, StringComparison.CurrentCultureIgnoreCase))
			{
				return bNominalData == true ? this.Point3D.Z ?? 0.0d: this.Point3D1.Z ?? 0.0d;
			}

			// Any other axis name, including T, yields 0 here.
			return 0.0d; 
		}
		/// <summary>
		/// For X, Y or Z this returns measured minus nominal. For example, measured X 10.2 and
		/// nominal X 10.0 give about 0.2, since these are doubles. For T it returns the stored
		/// Deviation, and any other name returns 0.
		/// </summary>
		public double GetPointDeviation(string axisName)
		{
			if (string.Equals("X", axisName, StringComparison.CurrentCultureIgnoreCase) ||
				string.Equals("Y", axisName, StringComparison.CurrentCultureIgnoreCase) ||
				string.Equals("Z", axisName, StringComparison.CurrentCultureIgnoreCase))
			{
				// The measured value is read first and the nominal value subtracted, so a positive
				// result means the measured coordinate lies above the nominal one on that axis.
				double measuredValue = GetPointData(axisName, false);
				double nominalValue = GetPointData(axisName, true);

				return measuredValue - nominalValue;
			}
			else
			{
				if (string.Equals("T", axisName, StringComparison.CurrentCultureIgnoreCase))
				{
					return Deviation ?? 0.0d;
				}
			}

			return 0.0d;
		}
	}
}
#pragma warning restore 1591
