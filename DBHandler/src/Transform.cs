/*
 * Maps one row of the dbo.Transform table to an object for LINQ to SQL, and reads the row's twelve
 * nullable float cells as a 4x3 grid. MatrixArray and the Matrix3D helpers read that grid, turning
 * null cells into 0. In GetMatrix3d, row 0 of the grid becomes the translation and rows 1 to 3
 * become the linear part, and TransformPoint uses that result. Every column setter raises
 * PropertyChanging before the write and PropertyChanged after it, which lets the data context
 * track changes. Two EntitySets keep in step the Part_Alignment rows that point at this row
 * through two different foreign keys.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Windows.Media.Media3D;

namespace DBHandler
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Transform")]
    public class Transform : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        /// <summary>
        /// A single args instance is built once and reused for every PropertyChanging raise, so
        /// those events never name the property that is changing.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _SID;

        /// <summary>
        /// The cells are named DataRC by grid row R and column C. Row 0 is read as the translation,
        /// and rows 1 to 3 are read as the images of the X, Y and Z axes.
        /// </summary>
        private System.Nullable<double> _Data00;

        private System.Nullable<double> _Data01;

        private System.Nullable<double> _Data02;

        private System.Nullable<double> _Data10;

        private System.Nullable<double> _Data11;

        private System.Nullable<double> _Data12;

        private System.Nullable<double> _Data20;

        private System.Nullable<double> _Data21;

        private System.Nullable<double> _Data22;

        private System.Nullable<double> _Data30;

        private System.Nullable<double> _Data31;

        private System.Nullable<double> _Data32;

        /// <summary>
        /// Part_Alignments holds rows linked through CadToPart_Transform_SID, and Part_Alignments1
        /// holds rows linked through MachineToPart_Transform_SID. Both are keyed on SID.
        /// </summary>
        private EntitySet<Part_Alignment> _Part_Alignments;

        private EntitySet<Part_Alignment> _Part_Alignments1;

        #region Additional Code

        /// <summary>
        /// Exposes the grid as a new [4,3] array on each get. Changing that array does not change
        /// the entity; only assigning an array through the setter does.
        /// </summary>
        public double[,] MatrixArray
        {
            get
            {
                double[,] mat = new double[4, 3];

                // A null cell reads as 0, so a get followed by a set writes 0 into columns that
                // were NULL.
                mat[0, 0] = Data00.HasValue ? Data00.Value : 0;
                mat[0, 1] = Data01.HasValue ? Data01.Value : 0;
                mat[0, 2] = Data02.HasValue ? Data02.Value : 0;

                mat[1, 0] = Data10.HasValue ? Data10.Value : 0;
                mat[1, 1] = Data11.HasValue ? Data11.Value : 0;
                mat[1, 2] = Data12.HasValue ? Data12.Value : 0;

                mat[2, 0] = Data20.HasValue ? Data20.Value : 0;
                mat[2, 1] = Data21.HasValue ? Data21.Value : 0;
                mat[2, 2] = Data22.HasValue ? Data22.Value : 0;

                mat[3, 0] = Data30.HasValue ? Data30.Value : 0;
                mat[3, 1] = Data31.HasValue ? Data31.Value : 0;
                mat[3, 2] = Data32.HasValue ? Data32.Value : 0;

                return mat;
            }
            // The value must be at least 4 by 3, or the indexing throws. The setter writes all
            // twelve cells through their properties, so only the cells whose value changes raise
            // events.
            set
            {
                Data00 = value[0, 0];
                Data01 = value[0, 1];
                Data02 = value[0, 2];

                Data10 = value[1, 0];
                Data11 = value[1, 1];
                Data12 = value[1, 2];

                Data20 = value[2, 0];
                Data21 = value[2, 1];
                Data22 = value[2, 2];

                Data30 = value[3, 0];
                Data31 = value[3, 1];
                Data32 = value[3, 2];
            }
        }


        /// <summary>
        /// Uses WPF's row-vector convention, so x' = x*Data10 + y*Data20 + z*Data30 + Data00, and
        /// likewise for y' and z'. For example, the point (1,0,0) maps to (Data10+Data00,
        /// Data11+Data01, Data12+Data02).
        /// </summary>
        public System.Windows.Media.Media3D.Point3D TransformPoint(System.Windows.Media.Media3D.Point3D inPt)
        {
            return GetMatrix3d().Transform(inPt);
        }

        public Matrix3D GetMatrix3d()
        {
            // The first three columns of the last row are set to 0 and M44 is set to 1, so the
            // matrix is affine and Transform does no perspective divide. Grid row k (k = 1 to 3)
            // becomes matrix row k, and grid row 0 becomes OffsetX, OffsetY and OffsetZ.
            return new Matrix3D
                {
                    M11 = Data10.HasValue ? Data10.Value : 0,
                    M12 = Data11.HasValue ? Data11.Value : 0,
                    M13 = Data12.HasValue ? Data12.Value : 0,
                    M14 = 0,
                    M21 = Data20.HasValue ? Data20.Value : 0,
                    M22 = Data21.HasValue ? Data21.Value : 0,
                    M23 = Data22.HasValue ? Data22.Value : 0,
                    M24 = 0,
                    M31 = Data30.HasValue ? Data30.Value : 0,
                    M32 = Data31.HasValue ? Data31.Value : 0,
                    M33 = Data32.HasValue ? Data32.Value : 0,
                    M34 = 0,
                    OffsetX = Data00.HasValue ? Data00.Value : 0,
                    OffsetY = Data01.HasValue ? Data01.Value : 0,
                    OffsetZ = Data02.HasValue ? Data02.Value : 0,
                    M44 = 1
                };
        }

        public Matrix3D GetMatrix3dNoOffset()
        {
            // Builds the transpose of GetMatrix3d's 3x3 part: grid column c becomes matrix row
            // c+1, so M12 is Data20 where GetMatrix3d has Data11. The offsets and M44 are not
            // assigned here, so they keep the values of a default-constructed Matrix3D.
            return new Matrix3D
            {
                M11 = Data10.HasValue ? Data10.Value : 0,
                M12 = Data20.HasValue ? Data20.Value : 0,
                M13 = Data30.HasValue ? Data30.Value : 0,
                M14 = 0,
                M21 = Data11.HasValue ? Data11.Value : 0,
                M22 = Data21.HasValue ? Data21.Value : 0,
                M23 = Data31.HasValue ? Data31.Value : 0,
                M24 = 0,
                M31 = Data12.HasValue ? Data12.Value : 0,
                M32 = Data22.HasValue ? Data22.Value : 0,
                M33 = Data32.HasValue ? Data32.Value : 0,
                M34 = 0
            };
        }
        /// <summary>
        /// Returns grid row 0 as a point, with null cells read as 0. This is the same triple that
        /// GetMatrix3d places in OffsetX, OffsetY and OffsetZ.
        /// </summary>
        public System.Windows.Media.Media3D.Point3D GetMatrix3DOffset()
        {
            return new System.Windows.Media.Media3D.Point3D
            {
                X = Data00.HasValue ? Data00.Value : 0,
                Y = Data01.HasValue ? Data01.Value : 0,
                Z = Data02.HasValue ? Data02.Value : 0
            };
        }
        #endregion

        #region Extensibility Methods

        private void OnLoaded()
        {
        }

        private void OnValidate(ChangeAction action)
        {
        }

        private void OnCreated()
        {
        }

        #endregion

        public Transform()
        {
            // Each set is given attach and detach callbacks. Adding or removing an entity then
            // also sets or clears the back-reference on that Part_Alignment.
            this._Part_Alignments = new EntitySet<Part_Alignment>(new Action<Part_Alignment>(this.attach_Part_Alignments), new Action<Part_Alignment>(this.detach_Part_Alignments));
            this._Part_Alignments1 = new EntitySet<Part_Alignment>(new Action<Part_Alignment>(this.attach_Part_Alignments1), new Action<Part_Alignment>(this.detach_Part_Alignments1));
            // Runs after both sets exist, so the hook can use them.
            this.OnCreated();
        }

        /// <summary>
        /// An identity primary key that the database generates. AutoSync.OnInsert makes LINQ to SQL
        /// read the generated value back into _SID after an insert.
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
                // Nullable comparison means that assigning the same value, or null over null,
                // skips both events and the write.
                if ((this._SID != value))
                {
                    // PropertyChanging must fire before the field changes, so that a listener can
                    // still see the old value.
                    this.SendPropertyChanging();
                    this._SID = value;
                    this.SendPropertyChanged("SID");
                }
            }
        }

        /// <summary>
        /// A nullable float column. Its setter follows the same check, event and write pattern as
        /// SID.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data00", DbType="Float")]
        public System.Nullable<double> Data00
        {
            get
            {
                return this._Data00;
            }
            set
            {
                if ((this._Data00 != value))
                {
                    this.SendPropertyChanging();
                    this._Data00 = value;
                    this.SendPropertyChanged("Data00");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data01", DbType="Float")]
        public System.Nullable<double> Data01
        {
            get
            {
                return this._Data01;
            }
            set
            {
                if ((this._Data01 != value))
                {
                    this.SendPropertyChanging();
                    this._Data01 = value;
                    this.SendPropertyChanged("Data01");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data02", DbType="Float")]
        public System.Nullable<double> Data02
        {
            get
            {
                return this._Data02;
            }
            set
            {
                if ((this._Data02 != value))
                {
                    this.SendPropertyChanging();
                    this._Data02 = value;
                    this.SendPropertyChanged("Data02");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data10", DbType="Float")]
        public System.Nullable<double> Data10
        {
            get
            {
                return this._Data10;
            }
            set
            {
                if ((this._Data10 != value))
                {
                    this.SendPropertyChanging();
                    this._Data10 = value;
                    this.SendPropertyChanged("Data10");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data11", DbType="Float")]
        public System.Nullable<double> Data11
        {
            get
            {
                return this._Data11;
            }
            set
            {
                if ((this._Data11 != value))
                {
                    this.SendPropertyChanging();
                    this._Data11 = value;
                    this.SendPropertyChanged("Data11");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data12", DbType="Float")]
        public System.Nullable<double> Data12
        {
            get
            {
                return this._Data12;
            }
            set
            {
                if ((this._Data12 != value))
                {
                    this.SendPropertyChanging();
                    this._Data12 = value;
                    this.SendPropertyChanged("Data12");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data20", DbType="Float")]
        public System.Nullable<double> Data20
        {
            get
            {
                return this._Data20;
            }
            set
            {
                if ((this._Data20 != value))
                {
                    this.SendPropertyChanging();
                    this._Data20 = value;
                    this.SendPropertyChanged("Data20");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data21", DbType="Float")]
        public System.Nullable<double> Data21
        {
            get
            {
                return this._Data21;
            }
            set
            {
                if ((this._Data21 != value))
                {
                    this.SendPropertyChanging();
                    this._Data21 = value;
                    this.SendPropertyChanged("Data21");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data22", DbType="Float")]
        public System.Nullable<double> Data22
        {
            get
            {
                return this._Data22;
            }
            set
            {
                if ((this._Data22 != value))
                {
                    this.SendPropertyChanging();
                    this._Data22 = value;
                    this.SendPropertyChanged("Data22");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data30", DbType="Float")]
        public System.Nullable<double> Data30
        {
            get
            {
                return this._Data30;
            }
            set
            {
                if ((this._Data30 != value))
                {
                    this.SendPropertyChanging();
                    this._Data30 = value;
                    this.SendPropertyChanged("Data30");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data31", DbType="Float")]
        public System.Nullable<double> Data31
        {
            get
            {
                return this._Data31;
            }
            set
            {
                if ((this._Data31 != value))
                {
                    this.SendPropertyChanging();
                    this._Data31 = value;
                    this.SendPropertyChanged("Data31");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Data32", DbType="Float")]
        public System.Nullable<double> Data32
        {
            get
            {
                return this._Data32;
            }
            set
            {
                if ((this._Data32 != value))
                {
                    this.SendPropertyChanging();
                    this._Data32 = value;
                    this.SendPropertyChanged("Data32");
                }
            }
        }

        /// <summary>
        /// Links Part_Alignment rows whose CadToPart_Transform_SID equals this SID. Each entity's
        /// Transform property points back at this object.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transform_Part_Alignment", Storage="_Part_Alignments", ThisKey="SID", OtherKey="CadToPart_Transform_SID")]
        public EntitySet<Part_Alignment> Part_Alignments
        {
            get
            {
                return this._Part_Alignments;
            }
            set
            {
                // Assign replaces the set's contents. The detach and attach callbacks run for the
                // entities that are removed and added.
                this._Part_Alignments.Assign(value);
            }
        }

        /// <summary>
        /// Links rows through MachineToPart_Transform_SID instead. This set is kept in step through
        /// each entity's Transform1 property.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="Transform_Part_Alignment1", Storage="_Part_Alignments1", ThisKey="SID", OtherKey="MachineToPart_Transform_SID")]
        public EntitySet<Part_Alignment> Part_Alignments1
        {
            get
            {
                return this._Part_Alignments1;
            }
            set
            {
                this._Part_Alignments1.Assign(value);
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
            
        /// <summary>
        /// Does nothing when there are no subscribers. It is called before every column write and
        /// before every association back-reference change.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
            
        /// <summary>
        /// Allocates new args carrying the property name on each call, and does nothing when there
        /// are no subscribers.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanging on this entity, then points the added alignment's Transform at
        /// this object so both sides of the association agree.
        /// </summary>
        private void attach_Part_Alignments(Part_Alignment entity)
        {
            this.SendPropertyChanging();
            entity.Transform = this;
        }

        /// <summary>
        /// Clears the removed alignment's Transform back-reference after raising PropertyChanging.
        /// </summary>
        private void detach_Part_Alignments(Part_Alignment entity)
        {
            this.SendPropertyChanging();
            entity.Transform = null;
        }

        /// <summary>
        /// Works like attach_Part_Alignments, but uses the Transform1 back-reference for the
        /// MachineToPart relation.
        /// </summary>
        private void attach_Part_Alignments1(Part_Alignment entity)
        {
            this.SendPropertyChanging();
            entity.Transform1 = this;
        }

        /// <summary>
        /// Clears Transform1 on an alignment removed from Part_Alignments1.
        /// </summary>
        private void detach_Part_Alignments1(Part_Alignment entity)
        {
            this.SendPropertyChanging();
            entity.Transform1 = null;
        }
    }
}
