// Stand-in for SagoBiz's Controller: Native.Region is the system's two-letter region.
using System.Globalization;

namespace SagoBiz {
	public class NativeInfo {
		public string Region {
			get { return RegionInfo.CurrentRegion.TwoLetterISORegionName; }
		}
	}

	public class Controller {
		private static readonly Controller s_Instance = new Controller();
		private readonly NativeInfo m_Native = new NativeInfo();

		public static Controller Instance {
			get { return s_Instance; }
		}

		public NativeInfo Native {
			get { return m_Native; }
		}
	}
}
