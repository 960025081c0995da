using System;
using System.Collections.Generic;
using System.Linq;

using Net.DalbeTor.SOLLETIX.Datapage.HelperLib;

namespace DBHandler {
	/// <summary>
	/// Mitutoyo Output File的範例
	///"M7S2" "DME-White" "Gage Name:" "RancLamp151" "Owner:" 	"CMM Model:" "MISTRAL 453" "CMM Serial Nr.:" "101000301" "Mechanical Probe Nr.:" "B-17294"
	///"Created:" "14.09.2015" "10:09:54"  	"No." "Out of Tol" "Type" "Hor. Axis" "Ver. Axis" "Diameter" "Towards CAD" "Outside tol."
	///	"+" of "+"	"Manual" 	"(N)Obore stat kratera" 	"Y" 	"X" 	"Z" 	"CAD" 	"X" 	"Y" 	"DX" 	"DY" 	"DZ" 	"Diameter" 	"Nominal" 	"Upper Tol." 	"Lower Tol." 	"Diameter1" 	"Diameter2" 	"Diameter3" 	"Diameter4" 	"Diameter5" 	"Diameter6" 	"Diameter7" 	"Diameter8" 	"*Average*" 	"Std" 	"+3 Sigma" 	"-3 Sigma" 	"Cpm" 	"Cp" 	"Cpk"
    ///	3	0		ROND ( 0.15 )	0.0201	0.0332		7.51095		7.51095		7.49513		7.52000		7.50624		7.51195		7.49606		7.49346		7.50647	0.00865	0.03849	0.02026	7.51939	7.49355	1.04	1.01	0.99
	///	6	0		ROND ( 0.15 )	-0.0505	-0.0342		7.53284		7.53108		7.51603		7.53000		7.52002		7.54012		7.52656		7.53308		7.52878	0.00703	0.03939	0.01184	7.53699	7.50696	1.02	1.01	1.00
	///	8	0		ROND ( 0.15 )	-0.0158	-0.0843		7.57623		7.57995		7.58943		7.56000		7.59463		7.58090		7.56071		7.59299		7.58186	0.01273	0.03484	0.03304	7.59403	7.56183	1.37	1.21	0.58
	///	10	0		ROND ( 0.15 )	-0.0522	-0.0352		7.50890		7.50896		7.51001		7.51000		7.50142		7.50741		7.48411		7.50988		7.50614	0.01083	0.03881	0.02491	7.52179	7.49049	1.06	0.90	0.76
	///	12	0		ROND ( 0.15 )	-0.0367	-0.0789		7.49297		7.49720		7.50730		7.50000		7.51864		7.50266		7.50322		7.51538		7.50467	0.01014	0.03643	0.02846	7.51504	7.49431	1.06	1.02	0.91
	///	14	0		ROND ( 0.15 )	-0.0320	-0.0075		7.51758		7.51423		7.50783		7.50999		7.50134		7.50449		7.50421		7.50817		7.50899	0.00475	0.03830	0.01356	7.51217	7.50581	1.41	1.28	0.60
	/// </summary>
	public class LineObjectMitutoyoTextFile : LineObject {

		#region Constructor
		public LineObjectMitutoyoTextFile(ImportDataBasic owner, String text) : base(owner, text) {
		}
		#endregion //Constructor
		public ImportDataFromMitutoyoTextFile MitutoyoTextFileImp {
			get { return Owner as ImportDataFromMitutoyoTextFile; }
		}

		#region Interface: Owner
		/// <summary>
		/// Lines count as header while fewer than HeaderLineCount line objects exist, so this
		/// relies on lines being added in file order. Header lines are split on space, parentheses
		/// and asterisk; data lines use the base split.
		/// </summary>
		public override LineObjectData SplitText(String text) {
			//前幾行的split要依透過MitutoyoTextFileImp的設定來處理
			//其它行則直接交由Base來處理。
			if(MitutoyoTextFileImp.LineObjects.Count() < MitutoyoTextFileImp.HeaderLineCount) {
				//這幾行格式為"A" "B" "C" .... "E F G "
				List<string> eles = SplitTextByChar(text, new char[] { ' ', '(', ')', '*' }, true);
				return new LineObjectData {
					Datas = eles
				};
			}

			return base.SplitText(text);
		}
		#endregion //Interface: Owner

		#region 與資料內容有關的property
		/// <summary>
		/// 在第6欄，通常用來判斷是Variable還是Trace
		/// </summary>
		public String Keyword {
			// Returns null when there is no Mitutoyo importer, on header lines, when KeyWordNo is
			// outside the split fields, or when that field is empty.
			get {
				if(MitutoyoTextFileImp == null) {
					return null;
				}
				if(Index < MitutoyoTextFileImp.HeaderLineCount) {
					return null;
				}
				if(MitutoyoTextFileImp.KeyWordNo < 0 ||
					MitutoyoTextFileImp.KeyWordNo >= Datas.Count() ||
					string.IsNullOrEmpty(Datas[MitutoyoTextFileImp.KeyWordNo])) {
					return null;
				}
				return Datas[MitutoyoTextFileImp.KeyWordNo];
			}
		}
		#endregion //與資料內容有關的property
	}
}
