/*
 * Forwards payroll change and closing notices, view-opening requests and telop visibility settings
 * to the INenchoService channel held by the ChannelController base class, and reports whether that
 * channel can be used. Every member wraps its work in enter and exit debug logging. The four void
 * calls log and swallow any failure, so callers carry on when the server is unreachable.
 * IsNaviFrameLoaded logs and then rethrows.
 */
using System;
using System.ServiceModel;
using System.ComponentModel.Composition;
using Obtato.Kyuyo.Common;
using Obtato.Kyuyo.DataContract;
using Nencho.Ver2014.Obtato.Kyuyo.ServiceContract;
using Obtato.Kyuyo.MainUnit.BizService;

namespace Nencho.Ver2014.Obtato.Kyuyo.BizService.Communication
{
    /// <summary>
    /// MEF exports this class under INenchoChannelController. NullNenchoService is the second type
    /// argument to the base class, and IsEstablished checks for it.
    /// </summary>
    [Export(typeof(INenchoChannelController))]
	public class NenchoChannelController : ChannelController<INenchoService, NullNenchoService>, INenchoChannelController
	{
		/// <summary>
		/// This is the client endpoint name the base class works with. The finally block logs exit
		/// after the return value is produced.
		/// </summary>
		protected override string ClientEndpointName
		{
			get
			{
				Logger.Instance.Debug ("enter");
				try 
				{
					return "Nencho.Ver2014.Obtato.Kyuyo.BizService.NenchoServiceChannel";
				} 
				finally 
				{
					Logger.Instance.Debug ("exit");
				}
			}
		}

		public void NotifyOfPayrollDataChanging(UpdateKind kind)
		{
			Logger.Instance.Debug ("enter");
			try 
			{
				// The inner catch absorbs any channel fault, including a failed send, so no
				// exception reaches the caller. The outer finally still logs exit.
				try
				{
					Channel.NotifyOfPayrollDataChanging(kind);
				}
				catch(Exception ex)
				{
					Logger.Instance.Error (ex.Message, ex);
				}
			}
			finally 
			{
				Logger.Instance.Debug ("exit");
			}
		}

		public void NotifyOfPayrollDataClosing()
		{
			Logger.Instance.Debug ("enter");
			try 
			{
				try
				{
					Channel.NotifyOfPayrollDataClosing();
				}
				catch(Exception ex)
				{
					Logger.Instance.Error (ex.Message, ex);
				}
			}
			finally 
			{
				Logger.Instance.Debug ("exit");
			}
		}

		/// <summary>
		/// Same swallow-and-log pattern as above, written as a single try block.
		/// </summary>
		public void OpenSpecificView(Int64 empID, NenchoViewKind viewKind)
		{
            Logger.Instance.Debug ("enter");
			try
			{
				Channel.OpenSpecificView (empID, viewKind);
			}
			catch (Exception ex)
			{
				Logger.Instance.Error (ex.Message, ex);
			}
			finally 
			{
				Logger.Instance.Debug ("exit");
			}
		}

		public bool IsEstablished ()
		{
			Logger.Instance.Debug ("enter");
			try 
			{
				// A missing channel, or the do-nothing NullNenchoService, counts as not
				// established.
				if (null == Channel || (Channel is NullNenchoService)) 
				{
					return false;
				}
				
				// Created and Opening count as established together with Opened. Closing, Closed
				// and Faulted fall through to false.
				var state = ((IClientChannel)Channel).State;
				if (state == CommunicationState.Opened || state == CommunicationState.Created || state == CommunicationState.Opening) 
				{
					return true;
				}
				
				return false;
			} 
			finally 
			{
				Logger.Instance.Debug ("exit");
			}
		}
		
		#region 連絡画面のシステムテロップを非表示設定します。

		/// <summary>
		/// 連絡画面のシステムテロップを非表示設定します。
		/// </summary>
		/// <param name="isShowSystemFusenWarning">表示する場合は、<c>true</c> 、非表示の場合は、<c>false</c> </param>
		public void SetShowSystemFusenWarning(bool isShowSystemFusenWarning)
		{
			Logger.Instance.Debug ("enter");
			try 
			{
				try
				{
					Channel.SetShowSystemFusenWarning(isShowSystemFusenWarning);
				}
				catch (Exception ex) 
				{
					Logger.Instance.Error (ex.Message, ex);
				}
			}
			finally 
			{
				Logger.Instance.Debug ("exit");
			}
		}

		#endregion

		#region SestemServer側NenchoViewのNaviFrameがロード済みかの状態取得処理

		/// <summary>
		/// SestemServer側NenchoViewのNaviFrameがロード済みかの状態取得処理
		/// </summary>
		/// <returns><c>true</c> if is navi frame loaded; otherwise, <c>false</c>.</returns>
		public bool IsNaviFrameLoaded()
		{
			// The false default is only seen when the call succeeds with false. Any failure is
			// rethrown after logging, so callers must handle exceptions here.
			bool IsLoaded = false;
			Logger.Instance.Debug ("enter");
			try 
			{
				IsLoaded = this.Channel.IsNaviFrameLoaded();
			}
			catch (Exception ex) 
			{
				Logger.Instance.Error (ex.Message, ex);
				throw ex;
			}
			finally 
			{
				Logger.Instance.Debug ("exit");
			}
			return IsLoaded;
		}

		#endregion
		
	}
}
