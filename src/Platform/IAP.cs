/*
 * Runs the in-app purchase flow against a billing platform singleton and the game server, and
 * keeps per-user purchase history up to date. BuyGoods records a pending transaction keyed by
 * product code, then either asks the server for a transaction id (IapTransIdRecv, which then calls
 * BuyProductID) or, for an already paid item, goes straight to the end-process request.
 * BuyProductID opens the store purchase and, on success, sends the payment key to the server,
 * whose reply IapResultRecv applies before clearing the transaction. At Start, prices are loaded
 * into pMeta and pending payments are restored so that paid but unfinished items are marked
 * RECEIVED with their payment keys kept for BuyGoods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using PrivateDradevo;
using PrivateDradevo.SimpleJSON;
using App.Net;
using Table.Sheet;

namespace Platform {
	public class IAP : IAPBase {

		/// <summary>
		/// One in-flight purchase, stored in transMap under its product code; recv is the caller's
		/// callback and gets either the server reply or an exception message.
		/// </summary>
		public class IAPTrans {
			public string code;
			public long date;
			public bool retry;
			public string receipt;
			public App.Net.IAP item;
			public OnNetRecv recv;
		}

		#region 구매 복원
		private OnNetRecv onRecv;
		private long prevTime;

		/// <summary>
		/// Static, so pending transactions are shared by every instance; at most one entry per
		/// product code, since BuyGoods replaces any earlier one.
		/// </summary>
		protected static Dictionary<string, IAPTrans> transMap = new Dictionary<string, IAPTrans>();
		/// <summary>
		/// Payment keys by billing index for purchases that are paid but not yet confirmed by the
		/// server; BuyGoods reuses them for items in the RECEIVED state.
		/// </summary>
		private Dictionary<int, string> restorePaymentkey = new Dictionary<int, string>();
		private List<int> pending = new List<int>();		
		#endregion

		/// <summary>
		/// Inventory and restore only run if billing is already initialised when this component
		/// starts; nothing in this class retries later.
		/// </summary>
		private void Start() {
			if(Singleton<DradevoPlatform>.Inst.m_bBillingInit) {
				Singleton<DradevoPlatform>.Inst.QueryInventoryAllItem(QueryInventoryCallback);
			}
		}

		/// <summary>
		/// On success, fills pMeta with store prices and only then starts the restore, so restored
		/// items are handled after the price metadata exists.
		/// </summary>
		private void QueryInventoryCallback(Dradevo.Result result, List<Dradevo.Billing.DradevoInAppItem> inAppItems) {
			if(result.Success) {
				// 결제 관련 초기화 
				for(int i = 0; i < inAppItems.Count; i++) {
					Dradevo.Billing.DradevoInAppItem dradevoInappItem = inAppItems[i];

					string item_name = dradevoInappItem.Title;
					string product_code = dradevoInappItem.ProductId;
					string description = dradevoInappItem.Description;
					string price = dradevoInappItem.Price;
					string currency_symbol = dradevoInappItem.Currency_symbol;
					string currency = dradevoInappItem.Currency;

					// The display string is the symbol followed by the raw price, e.g. "$" and
					// "0.99" give "$0.99"; the raw price is also kept separately.
					string price_string = currency_symbol + price;
					pMeta[product_code] = new IAPDesc(currency, price_string, price);
				}

				Singleton<DradevoPlatform>.Inst.RestoreItems(RestoreCallback);
			}
			else {
				Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
					   Global.Manager.UI.Util.UIText("UI_ETC_140"),
					   result.ErrorMessage + " (ErrorCode : " + result.ErrorCode + ")"
				});
			}
		}

		/// <summary>
		/// Each restored payment key triggers its own post for payment info; the replies arrive
		/// independently and may complete in any order.
		/// </summary>
		private void RestoreCallback(Dradevo.Result result, List<string> paymentKeys) {
			if(result.Success && paymentKeys != null && paymentKeys.Count > 0) {
				for(int i = 0; i < paymentKeys.Count; i++) {
					Core.Utils.AppLogger.Debug("Dradevo Billing RestoreItems [" + i + "] : " + paymentKeys[i]);
					string clientSecretKey = Dradevo.Settings.ClientSecretKey;
					string paymentKey = paymentKeys[i];

					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add("client_secret", Dradevo.Settings.ClientSecretKey);
					dic.Add("userkey", Dradevo.User.LocalUser.UserKey.ToString());
					dic.Add("payment_key", paymentKey);

					Singleton<DradevoPlatform>.Inst.SendPostMessage(Dradevo.Common.GetBillingServiceURL() + "/pay/info", dic, (Dradevo.Result resultPost, string data) => {
						if(resultPost.Success) {
							var node = JSONNode.Parse(data);
							// ToString on the JSON node keeps the surrounding quotes, so they are
							// stripped before the product id is looked up.
							var temp = node["product_id"].ToString();
							string productId = temp.Replace("\"", string.Empty);
							int idx = Singleton<DradevoPlatform>.Inst.FindProductID(productId);

							// Only products already in the user's history are restored; a
							// PURCHASED entry becomes RECEIVED so a later BuyGoods finishes it
							// instead of buying again.
							if(Global.Data.User.IAPHistory.ContainsKey(idx)) {
								if(Global.Data.User.IAPHistory[idx].State == (int)Global.Enum.Iap.PURCHASED) {
									Global.Data.User.IAPHistory[idx]._s = (int)Global.Enum.Iap.RECEIVED;
								}

								restorePaymentkey.Add(idx, paymentKey);

								Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[idx];
								string name = item.Product_Name.Replace("\n", " ");								

								// The shared flag limits the restore notice to a single popup no
								// matter how many keys are restored.
								if(!Global.Info.IsShowIapPopUp) {
									Global.Info.IsShowIapPopUp = true;

									Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                                   Global.Manager.UI.Util.UIText("UI_ETC_140"),
									   Global.Manager.UI.Util.UIText("UI_ETC_090") + "\n\n(" + name + ")"
                            });
								}
							}
						}
					});

				}

			}
		}

		private void Update() {
			long now = Global.Utils.Secs();

			// Secs has one-second resolution, so the scan runs at most once per second.
			if(prevTime == now) return;
			prevTime = now;

			foreach(KeyValuePair<string, IAPTrans> pair in transMap) {
				IAPTrans trans = pair.Value;
				// Flags a transaction once it has a receipt and is at least 12 seconds old; e.g.
				// date 100 is skipped at now 111 and flagged at now 112.
				if(trans.retry || trans.receipt == string.Empty || now - trans.date < 12) continue;
				trans.retry = true;
			}
		}


		private bool IsInitialized() {
			return Singleton<DradevoPlatform>.Inst.m_bBillingInit;
		}


		/// <summary>
		/// Server reply to the transaction-id request; failures from any step, including a missing
		/// transaction or a server error, are reported to the transaction's callback when it
		/// exists, and a popup is shown either way.
		/// </summary>
		protected void IapTransIdRecv(string result, string reply, ReqBase reqBase) {
			IAPTrans trans = null;
			try {
				var req = (App.Net.IapGetTransID.Req)reqBase;
				var billing = Singleton<Table.Manager>.Inst.Data.pBilling.Items[req.idx];
				// A reply for a product with no pending transaction has no callback to report to,
				// so it fails here and is only logged.
				if(!transMap.ContainsKey(billing.ProductCode)) {
					throw new Exception("__not_existed_trans");
				}

				trans = transMap[billing.ProductCode];

				Singleton<ApiTrans>.Inst.IfErrorThrowException(result);
				var ack = Core.Utils.NJson.Decode<App.Net.IapGetTransID.Ack>(reply);

				// Adds the locally created IAP entry to the history before the server's copy is
				// applied over it on the next line.
				if(!Global.Data.User.IAPHistory.ContainsKey(trans.item.ProuctId)) {
					Global.Data.User.IAPHistory[trans.item.ProuctId] = trans.item;
				}

				Global.Data.User.IAPHistory[ack.iap.ProuctId].Set(ack.iap);
				Global.Info.NextOffLimit = (int)Singleton<Table.Manager>.Inst.Data.pCONST.Items["Offline_Delay"].Value;
				// The store purchase starts only after the server has acknowledged the transaction
				// and the offline limit has been reset.
				BuyProductID(Singleton<DradevoPlatform>.Inst.GetStoreProductCode(billing), ack.iap.ProuctId);
			}
			catch(Exception e) {
				if(trans != null) {
					trans.recv(e.Message, null, reqBase);
				}
				else {
					AppLogger.OnException(e);
				}

				Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
                   Global.Manager.UI.Util.UIText("UI_ETC_140"),
				   e.Message
            });
			}
		}

		/// <summary>
		/// Applies the server's end-process result; only iap_result 1 counts as success, and any
		/// other value shows a toast and closes the connecting panel without calling the
		/// transaction callback.
		/// </summary>
		protected void IapResultRecv(string result, string reply, ReqBase reqBase) {
			IAPTrans trans = null;
			try {
				var req = (App.Net.IapEndProcess.Req)reqBase;
				var ack = Core.Utils.NJson.Decode<App.Net.IapEndProcess.Ack>(reply);
				if(ack.iap_result == 1) {
					Global.Data.User.IAPHistory[ack.iap.ProuctId].Set(ack.iap);
					Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[ack.iap.ProuctId];
					// The transaction is found through the billing row of the product the server
					// returned, not through the request.
					trans = transMap[item.ProductCode];
					trans.recv(result, reply, reqBase);

					// Clearing both the transaction and the stored payment key stops the item from
					// being finished a second time.
					transMap.Remove(item.ProductCode);

					if(restorePaymentkey.ContainsKey(ack.iap.ProuctId)) {
						restorePaymentkey.Remove(ack.iap.ProuctId);
					}
                    Singleton<AppsFlyerPlatform>.Inst.PurchaseLog(req.paymentKey, Singleton<DradevoPlatform>.Inst.GetStoreProductCode(item), item.Product_Price.ToString(), "KRW");
                }
				else {
					Dradevo.Common.ShowToast("Billing Error!! code : " + ack.iap_result);

					if(Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.CONNECTING_PANEL)) {
						UnityEngine.GameObject connectingLoadingPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
						connectingLoadingPanel.GetComponent<SubBasePanel>().EndPanel();
					}
				}
			}
			catch(Exception e) {
				Core.Utils.DebugX.LogWarning(e);
				if(trans != null) {
					trans.recv(e.Message, null, reqBase);
				}
				else {
					AppLogger.OnException(e);
				}
			}
		}

		/// <summary>
		/// Reuses the history entry for idx when one exists, so its stored state decides which
		/// server request is sent.
		/// </summary>
		public override void BuyGoods(int idx, OnNetRecv onRecv) {
			AppLogger.Debug("IAP.BuyGoods. idx:{0}", idx);

			App.Net.IAP iap = null;
			if(!Global.Data.User.IAPHistory.ContainsKey(idx)) {
				iap = new App.Net.IAP(idx);
			}
			else {
				iap = Global.Data.User.IAPHistory[idx];
			}

			Table.Sheet.Billing.Item item = Singleton<Table.Manager>.Inst.Data.pBilling.Items[idx];
			// Any earlier transaction for the same product code is dropped, so the new callback
			// replaces the old one.
			if(transMap.ContainsKey(item.ProductCode)) {
				transMap.Remove(item.ProductCode);
			}

			IAPTrans trans = new IAPTrans();
			trans.code = item.ProductCode;
			trans.item = iap;
			trans.recv = onRecv;
			trans.retry = false;
			trans.receipt = string.Empty;
			trans.date = Global.Utils.Secs();
			transMap[trans.code] = trans;

			switch((Global.Enum.Iap)iap.State) {
				case Global.Enum.Iap.RECEIVED:
					#region 결제는 되었으나 이전에 결제 처리 중 문제가 발생하여 처리가 완료되지 않음
					string clientSecretKey = Dradevo.Settings.ClientSecretKey;
					// Without a stored payment key a RECEIVED item sends no request at all, and
					// the new transaction stays pending.
					if(restorePaymentkey.ContainsKey(idx)) {
						Singleton<ApiTrans>.Inst.Push(new App.Net.IapEndProcess.Req(clientSecretKey, restorePaymentkey[idx], idx), IapResultRecv);
					}
					#endregion
					break;
				default:
					Singleton<ApiTrans>.Inst.Push(new App.Net.IapGetTransID.Req(iap.ProuctId), IapTransIdRecv);
					break;
			}
		}

		/// <summary>
		/// code is the store's product code and product is the billing index used for the history
		/// and the payment key map.
		/// </summary>
		public void BuyProductID(string code, int product) {
			Singleton<DradevoPlatform>.Inst.QueryInventoryAndBuy(code, (Dradevo.Result result, string paymentKey) => {
				// 유저가 결제를 처리했을 때 
				if(result.Success) {
					AppLogger.Debug("Dradevo Billing BuyItem Success");

					string clientSecretKey = Dradevo.Settings.ClientSecretKey;
					int idx = product;

					// Marks the item RECEIVED before asking the server to finish it, so an
					// interrupted finish can resume through BuyGoods.
					if(Global.Data.User.IAPHistory[idx].State == (int)Global.Enum.Iap.PURCHASED) {
						Global.Data.User.IAPHistory[idx]._s = (int)Global.Enum.Iap.RECEIVED;
					}

					if(restorePaymentkey.ContainsKey(idx)) {
						restorePaymentkey.Remove(idx);
					}

					// The earlier key was removed just above because Add throws on a duplicate
					// key.
					restorePaymentkey.Add(idx, paymentKey);

					Singleton<ApiTrans>.Inst.Push(new App.Net.IapEndProcess.Req(clientSecretKey, paymentKey, idx), IapResultRecv);
				}
				// 유저가 결제에 실패했을 때 
				else {
					AppLogger.Debug(result.ErrorCode + " : " + result.ErrorMessage);

					if(Global.Manager.UI.Panel.IsActive(App.Enum.UI_PANEL.CONNECTING_PANEL)) {
						UnityEngine.GameObject connectingLoadingPanel = Global.Manager.UI.Panel.LoadPanel(App.Enum.UI_PANEL.CONNECTING_PANEL);
						connectingLoadingPanel.GetComponent<SubBasePanel>().EndPanel();
					}

					int cancel = 1;

					string message = result.ErrorMessage;
					// Error code 1 is treated as a user cancel and shows a localised cancel text
					// picked by language, with English as the fallback; other errors show the
					// platform message with its code added.
					if(result.ErrorCode == cancel) {
						if(Global.Info.Language == "KO") {
							message = Global.Manager.Resource.PreLoadStringDic["PurchaseCancel"].ko_string;
						}
						else if(Global.Info.Language == "JP") {
							message = Global.Manager.Resource.PreLoadStringDic["PurchaseCancel"].jp_string;
						}
						else if(Global.Info.Language == "CS") {
							message = Global.Manager.Resource.PreLoadStringDic["PurchaseCancel"].cs_string;
						}
						else if(Global.Info.Language == "CT") {
							message = Global.Manager.Resource.PreLoadStringDic["PurchaseCancel"].ct_string;
						}
						else {
							message = Global.Manager.Resource.PreLoadStringDic["PurchaseCancel"].en_string;
						}
					}
					else {
						message += " (ErrorCode : " + result.ErrorCode + ")";
					}

					Global.Manager.UI.Panel.ShowPanel(App.Enum.UI_PANEL.POPUP_PANEL, new object[] {
					   Global.Manager.UI.Util.UIText("UI_ETC_140"),
					   message
					});
				}
			});
		}


	}
}
