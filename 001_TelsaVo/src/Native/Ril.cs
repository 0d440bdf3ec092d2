using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.XPath;
using Microsoft.Win32.SafeHandles;

namespace TelsaVo.Native
{
	/// <summary>
	/// Radio interface layer calls. The cell tower query turns the asynchronous result callback
	/// into a blocking call.
	/// </summary>
	public static class Ril
	{
		public delegate void ResultCallback(uint resultCode, int hrCommandId, IntPtr pData, uint cbData, IntPtr userParam);
		public delegate void NotifyCallback(uint notifyCode, IntPtr pData, uint cbData, IntPtr userParam);

		/// <summary>
		/// Sequential layout, so Marshal.PtrToStructure fills fields in declaration order; the
		/// order must match the native layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class CellTowerInfo
		{
			public uint cbSize = 0;
			public uint dwParams = 0;
			public uint dwMobileCountryCode = 0;
			public uint dwMobileNetworkCode = 0;
			public uint dwLocationAreaCode = 0;
			public uint dwCellID = 0;
			public uint dwBaseStationID = 0;
			public uint dwBroadcastControlChannel = 0;
			public uint dwRxLevel = 0;
			public uint dwRxLevelFull = 0;
			public uint dwRxLevelSub = 0;
			public uint dwRxQuality = 0;
			public uint dwRxQualityFull = 0;
			public uint dwRxQualitySub = 0;
			public uint dwIdleTimeSlot = 0;
			public uint dwTimingAdvance = 0;
			public uint dwGPRSCellID = 0;
			public uint dwGPRSBaseStationID = 0;
			public uint dwNumBCCH = 0;
		}

		[DllImport("ril.dll")]
		static extern int RIL_Initialize(uint index, ResultCallback resultCallback, NotifyCallback notifyCallback, uint notificationFlags, IntPtr userParam, out IntPtr ril);

		[DllImport("ril.dll")]
		static extern int RIL_Deinitialize(IntPtr ril);

		[DllImport("ril.dll")]
		static extern int RIL_GetCellTowerInfo(IntPtr ril);

		static IntPtr Initialize(ResultCallback resultCallback, IntPtr userParam)
		{
			IntPtr ril = IntPtr.Zero;
			// Registers only a result callback, with no notification callback and no notification
			// flags.
			int hr = RIL_Initialize(1, resultCallback, null, 0, userParam, out ril);
			if (hr < 0)
				throw new RilException(hr);

			if (ril == IntPtr.Zero)
				throw new Exception("RIL_Initialize gave null pointer");

			return ril;
		}

		static void Deinitialize(IntPtr ril)
		{
			int hr = RIL_Deinitialize(ril);
			if (hr < 0)
				throw new RilException(hr);
		}

		static void GetCellTowerInfo(IntPtr ril)
		{
			int hr = RIL_GetCellTowerInfo(ril);
			if (hr < 0)
				throw new RilException(hr);
		}

		public static CellTowerInfo cellTowerInfo;
		// The native layer keeps this callback after RIL_Initialize returns, so the delegate is held
		// here for the life of the process and is never collected while it may be called.
		private static readonly ResultCallback getCellTowerInfoResult = new ResultCallback(GetCellTowerInfoResult);
		/// <summary>
		/// Blocks until the result callback signals the event. The result passes through the static
		/// cellTowerInfo, which is null if marshalling failed. Deinitialize is always attempted and
		/// its errors are ignored.
		/// </summary>
		public static CellTowerInfo GetCellTowerInfo()
		{
			IntPtr ril = IntPtr.Zero;
			try
			{
				using (AutoResetEvent are = new AutoResetEvent(false))
				{
					ril = Ril.Initialize(getCellTowerInfoResult, are.Handle);
					Ril.GetCellTowerInfo(ril);
					// Waits with no timeout.
					are.WaitOne();
					return cellTowerInfo;
				}
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				try
				{
					if (ril != IntPtr.Zero)
						Ril.Deinitialize(ril);
				}
				catch (Exception)
				{}
			}
		}

		private static void GetCellTowerInfoResult(uint resultCode, int hrCommandId, IntPtr pData, uint cbData, IntPtr userParam)
		{
			try
			{
				CellTowerInfo cti = new CellTowerInfo();
				Marshal.PtrToStructure(pData, cti);
				cellTowerInfo = cti;
			}
			catch (Exception)
			{
				cellTowerInfo = null;
			}
			finally
			{
				// userParam is the caller's event handle, so this wrapper signals that event. It
				// runs in finally so the waiter is released even when marshalling fails. The
				// wrapper's own new event is closed first, and it does not own the caller's handle,
				// so nothing closes that handle but the caller.
				AutoResetEvent are = new AutoResetEvent(false);
				are.SafeWaitHandle.Close();
				are.SafeWaitHandle = new SafeWaitHandle(userParam, false);
				are.Set();
			}
		}
	}

	public class RilException : Exception
	{
		private String hr;

		public RilException(int hr) : base()
		{
			this.hr = hr.ToString();
		}
	}
}
