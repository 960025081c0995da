/*
 * Hosts a WCF service that hands out client registrations gated by DPApplication checks, along
 * with the data contracts exchanged by its operations and a WPF animation that tweens grid
 * lengths. AddReference runs the DPApplication checks and a cap, then stores a new
 * RegisteredClient with a fresh Guid in a static list. KeepReferenceLive refreshes that entry's
 * timestamp and ReleaseReference removes it, both finding it by that Guid. Because the list is
 * static, every service instance shares the same registrations for the life of the process. The
 * registration calls report their outcome through ResultData rather than letting an exception
 * escape.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Windows.Media.Animation;
using System.Windows;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    [ServiceContract]
    public class HaspService
    {
        [OperationContract]
        public string GetData(int value)
        {
            return string.Format("You entered: {0}", value);
        }

        [OperationContract]
        public CompositeType GetDataUsingDataContract(CompositeType composite)
        {
            // With CompositeType defaults (BoolValue true, StringValue "Hello ") the returned
            // StringValue is "Hello Suffix"; when BoolValue is false the object comes back
            // unchanged.
            if (composite.BoolValue)
            {
                composite.StringValue += "Suffix";
            }
            return composite;
        }

        [OperationContract]
        public ResultData AddReference()
        {
            try
            {
                // The checks run in a fixed order, so the first failing one decides the message:
                // the not-found resource text, then expiry, then the DatapagePlus check, then the
                // cap.
                if (!DPApplication.IsPropOk)
                {
                    string strHasp = DPApplication.GetAppResource("strNotFoundHasp");
                    return new ResultData(false, strHasp);
                }
                if (DPApplication.IsE)
                {
                    return new ResultData(false, "Your HASP has expired!");
                }
                if (!DPApplication.IsDP)
                {
                    return new ResultData(false, "DatapagePlus functionality is not allowed!");
                }

                // Rejects once the list already holds MaxProp entries: with MaxProp 3, a call at
                // Count 2 succeeds and brings Count to 3, and the next call sees Count 3 and
                // fails.
                if (DPApplication.MaxProp <= _g_RegisteredClientList.Count)
                {
                    return new ResultData(false, "Reach the maximum number allowed!");
                }

                RegisteredClient client = new RegisteredClient();
                // The new Guid is the handle the caller must pass back to KeepReferenceLive and
                // ReleaseReference; on success ExtraData carries this Guid, on failure a string.
                client.UID = Guid.NewGuid();
                client.LastLiveTime = DateTime.Now;
                _g_RegisteredClientList.Add(client);
                return new ResultData(true, client.UID);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the DPApplication lookups, becomes a failed
                // result carrying its message.
                return new ResultData(false, ex.Message);
            }
        }

        [OperationContract]
        public ResultData KeepReferenceLive(Guid client)
        {
            // An unknown or already released Guid yields failure with an empty string as
            // ExtraData.
            RegisteredClient find = _g_RegisteredClientList.Find(p => p.UID == client);
            if (find == null)
            {
                return new ResultData(false, "");
            }
            // Only the timestamp changes; the entry still counts toward the MaxProp cap.
            find.LastLiveTime = DateTime.Now;
            return new ResultData(true);
        }

        [OperationContract]
        public ResultData ReleaseReference(Guid client)
        {
            RegisteredClient find = _g_RegisteredClientList.Find(p => p.UID == client);
            if (find == null)
            {
                return new ResultData(false, "");
            }
            // Removing the entry frees a slot for the MaxProp check in AddReference.
            _g_RegisteredClientList.Remove(find);
            return new ResultData(true);
        }

        [OperationContract]
        private string HelloWorld(string name)
        {
            return string.Format("Hello {0}", name);
        }

        /// <summary>
        /// Static, so shared by all HaspService instances; entries are RegisteredClient objects
        /// matched by UID.
        /// </summary>
        private static List<RegisteredClient> _g_RegisteredClientList = new List<RegisteredClient>();
    }

    [DataContract]
    public class CompositeType
    {
        private bool boolValue = true;

        [DataMember]
        public bool BoolValue
        {
            get { return boolValue; }
            set { boolValue = value; }
        }

        private string stringValue = "Hello ";

        [DataMember]
        public string StringValue
        {
            get { return stringValue; }
            set { stringValue = value; }
        }
    }

    /// <summary>
    /// Outcome envelope for the registration operations: Successed is the flag and ExtraData an
    /// optional payload, null when built with the single-argument constructor.
    /// </summary>
    [DataContract]
    public class ResultData
    {
        public ResultData(bool suc)
        {
            _successed = suc;
            _extraData = null;
        }

        public ResultData(bool suc, object data)
        {
            _successed = suc;
            _extraData = data;
        }

        private bool _successed;

        [DataMember]
        public bool Successed
        {
            get { return _successed; }
            set { _successed = value; }
        }

        private object _extraData;

        [DataMember]
        public object ExtraData
        {
            get { return _extraData; }
            set { _extraData = value; }
        }
    }

    [DataContract]
    public class RegisteredClient
    {
        private Guid _uid = Guid.Empty;

        [DataMember]
        public Guid UID
        {
            get { return _uid; }
            set { _uid = value; }
        }

        private DateTime _lastLiveTime = DateTime.MinValue;

        [DataMember]
        public DateTime LastLiveTime
        {
            get { return _lastLiveTime; }
            set { _lastLiveTime = value; }
        }
    }

    [DataContract]
    public class ExcelRptData
    {
        private byte[] _byte;
        private string rptFileName = string.Empty;
        private string exceptionMessage = string.Empty;

        /// <summary>
        /// Sets Byte and RptFileName to null, overriding RptFileName's empty-string initializer;
        /// ExceptionMessage keeps its empty string.
        /// </summary>
        public ExcelRptData()
        {
            Byte = null;
            RptFileName = null;
        }

        public ExcelRptData(byte[] bytedata, string fileName, string message)
        {
            Byte = bytedata;
            RptFileName = fileName;
            ExceptionMessage = message;
        }

        [DataMember]
        public byte[] Byte
        {
            get { return _byte; }
            set { _byte = value; }
        }

        [DataMember]
        public string RptFileName
        {
            get { return rptFileName; }
            set { rptFileName = value; }
        }

        [DataMember]
        public string ExceptionMessage
        {
            get { return exceptionMessage; }
            set { exceptionMessage = value; }
        }
    }

    [DataContract]
    public class CadToXamlData
    {
        private byte[] _data;
        private int _returnCode;
        private string exceptionMessage = string.Empty;

        public CadToXamlData()
        {

        }

        /// <summary>
        /// ExceptionMessage is not set here, so it stays an empty string.
        /// </summary>
        public CadToXamlData(byte[] data, int returnCode)
        {
            Data = data;
            ReturnCode = returnCode;
        }
        [DataMember]
        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }

        [DataMember]
        public int ReturnCode
        {
            get { return _returnCode; }
            set { _returnCode = value; }
        }

        [DataMember]
        public string ExceptionMessage
        {
            get { return exceptionMessage; }
            set { exceptionMessage = value; }
        }
    }

    /// <summary>
    /// Animates a GridLength between From and To; the value produced is always in star units,
    /// whatever units From and To use.
    /// </summary>
    public class GridLengthAnimation : AnimationTimeline
    {
        static GridLengthAnimation()
        {
            // Registered in the static constructor so FromProperty and ToProperty exist before any
            // instance reads or writes them through GetValue and SetValue.
            FromProperty = DependencyProperty.Register("From", typeof(GridLength), typeof(GridLengthAnimation));
            ToProperty = DependencyProperty.Register("To", typeof(GridLength), typeof(GridLengthAnimation));
        }

        public override Type TargetPropertyType
        {
            get
            {
                return typeof(GridLength);
            }
        }

        /// <summary>
        /// Freezable cloning calls this to get a fresh instance of the same type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new GridLengthAnimation();
        }

        public static readonly DependencyProperty FromProperty;

        public GridLength From
        {
            get
            {
                return (GridLength)GetValue(GridLengthAnimation.FromProperty);
            }
            set
            {
                SetValue(GridLengthAnimation.FromProperty, value);
            }
        }

        public static readonly DependencyProperty ToProperty;

        public GridLength To
        {
            get
            {
                return (GridLength)GetValue(GridLengthAnimation.ToProperty);
            }
            set
            {
                SetValue(GridLengthAnimation.ToProperty, value);
            }
        }

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, System.Windows.Media.Animation.AnimationClock animationClock)
        {
            double fromVal, toVal;
            // Only the numeric Value of From and To is used; their unit types and the default
            // origin and destination values passed in are ignored.
            GridLength fromValue = (GridLength)this.GetValue(GridLengthAnimation.FromProperty);
            fromVal = fromValue.Value;

            GridLength toValue = (GridLength)this.GetValue(GridLengthAnimation.ToProperty);
            toVal = toValue.Value;

            // Both branches compute From + progress × (To − From): with From 3, To 1 and progress
            // 0.25 the first gives 0.75 × 2 + 1 = 2.5; with From 1, To 3 the second gives 0.25 × 2
            // + 1 = 1.5.
            if (fromVal > toVal)
            {
                return new GridLength((1 - animationClock.CurrentProgress.Value) * (fromVal - toVal) + toVal, GridUnitType.Star);
            }
            else
            {
                return new GridLength(animationClock.CurrentProgress.Value * (toVal - fromVal) + fromVal, GridUnitType.Star);
            }
        }
    }
}
