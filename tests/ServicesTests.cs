using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Billing;
using UnityEngine;
using Xunit;
using static GameHost;

// The online mode's web clients against the server stand-in (on a free loopback port), and billing.
public class ServicesTests : IDisposable
{
	readonly GameServerStandIn _server = new GameServerStandIn();
	readonly string _temp = NewDataDir("services");

	static string DataFile { get { return Path.Combine(CheckoutRoot, "stubs", "Server", "server-data.json"); } }

	public ServicesTests()
	{
		GameHost.Start(null, true, _temp);
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		_server.Start(port, DataFile);
		NetConfig.ServerUrl = _server.Url;
	}

	public void Dispose()
	{
		_server.Stop();
		NetConfig.ServerUrl = string.Empty;
		// The paid hook is static state; one test turns it on, while the unpaid purchase test
		// expects it off.
		BillingClient.SetTestPaid(false);
		DeleteDir(_temp);
	}

	// Runs engine frames until the web client hands its reply to the callback.
	static T Call<T>(Action<Action<string>> request)
	{
		// reply stays null until the client calls back, which is the condition RunUntil waits on,
		// with a limit of 5000.
		string reply = null;
		request(r => reply = r);
		RunUntil(() => reply != null, 5000, "the web reply");
		return JsonUtility.FromJson<T>(reply);
	}

	static string NewAccount(string storeId)
	{
		// Each account is built for the Google store under the given store id, and
		// RequestCheckStoreId later finds it by that id.
		respBuildAccount b = Call<respBuildAccount>(cb => SlWebAccount.Inst.RequestBuildAccount(eStore.Google.ToString(), storeId, "Tester",
			eNation.Empty.ToString(), eGender.Unisex.ToString(), cb));
		Assert.Equal(eServerResult.Success, b.result);
		return b.userId;
	}

	class RecordingIAP : EmIAP
	{
		/// <summary>
		/// Stays -1 until OnResult runs, so an unchanged value means no result was reported.
		/// </summary>
		public int msgID = -1;
		public PurchaseResult result;
		protected override void OnResult(int msgID, PurchaseResult result) { this.msgID = msgID; this.result = result; }
	}

	[Fact]
	public void OnlineAccountCheckAndLogin()
	{
		respCheckStoreId check = Call<respCheckStoreId>(cb => SlWebAccount.Inst.RequestCheckStoreId("g-test-1", cb));
		// A store id with no account answers IsNullAccount; once the account is built, the same
		// check returns Success with its userId.
		Assert.Equal(eServerResult.IsNullAccount, check.result);

		string userId = NewAccount("g-test-1");
		check = Call<respCheckStoreId>(cb => SlWebAccount.Inst.RequestCheckStoreId("g-test-1", cb));
		Assert.Equal(eServerResult.Success, check.result);
		Assert.Equal(userId, check.userId);

		respLoginAccount login = Call<respLoginAccount>(cb => SlWebAccount.Inst.RequestLoginAccount(userId, SlBaseNative.Inst.pushID, cb));
		Assert.Equal(eServerResult.Success, login.result);
		Assert.Equal(userId, login.accountInfo.userId);
	}

	[Fact]
	public void WithdrawnAccountIsRefusedUntilRestored()
	{
		// server-data.json seeds u1002 (store id g-seed-1002) as withdrawn.
		Assert.Equal(eServerResult.IsWithdrawAccount, Call<respCheckStoreId>(cb => SlWebAccount.Inst.RequestCheckStoreId("g-seed-1002", cb)).result);
		// Login follows the account state: a withdrawn account is refused, Restore lets it log in
		// again, and Remove turns the answer into IsDeletedAccount.
		Assert.Equal(eServerResult.IsWithdrawAccount, Call<respLoginAccount>(cb => SlWebAccount.Inst.RequestLoginAccount("u1002", "", cb)).result);

		Assert.Equal(eServerResult.Success, Call<respWithdrawAccount>(cb => SlWebAccount.Inst.RequestWithdrawAccount("u1002", eWithdraw.Restore.ToString(), cb)).result);
		Assert.Equal(eServerResult.Success, Call<respLoginAccount>(cb => SlWebAccount.Inst.RequestLoginAccount("u1002", "", cb)).result);

		Assert.Equal(eServerResult.Success, Call<respWithdrawAccount>(cb => SlWebAccount.Inst.RequestWithdrawAccount("u1002", eWithdraw.Remove.ToString(), cb)).result);
		Assert.Equal(eServerResult.IsDeletedAccount, Call<respLoginAccount>(cb => SlWebAccount.Inst.RequestLoginAccount("u1002", "", cb)).result);
	}

	[Fact]
	public void SavedUserDataLoadsBack()
	{
		string userId = NewAccount("g-test-2");
		respMyUserInfo fresh = Call<respMyUserInfo>(cb => SlWebUserData.Inst.RequestMyUserInfo(userId, cb));
		Assert.Equal(eServerResult.OK, fresh.result);
		// A new account has no saved base data, so its userId comes back empty until
		// RequestSaveGameData stores one.
		Assert.True(string.IsNullOrEmpty(fresh.userBaseData.userId));

		stUserBaseData b = new stUserBaseData { userId = userId, nickName = "Tester" };
		stPrivateUserData p = new stPrivateUserData { episode = 3, updateTime = 7 };
		respSaveGameData saved = Call<respSaveGameData>(cb => SlWebUserData.Inst.RequestSaveGameData(userId, b, p, new stUserStage[0], new string[0], new string[0], new string[0], cb));
		Assert.Equal(eServerResult.OK, saved.result);

		respMyUserInfo loaded = Call<respMyUserInfo>(cb => SlWebUserData.Inst.RequestMyUserInfo(userId, cb));
		Assert.Equal(userId, loaded.userBaseData.userId);
		Assert.Equal(3, loaded.userPrivateData.episode);
		Assert.Equal(7L, loaded.userPrivateData.updateTime);
	}

	[Fact]
	public void PurchaseIsRefusedAsUnpaid()
	{
		string userId = NewAccount("g-test-3");
		respPayload payload = Call<respPayload>(cb => SlWebPayment.Inst.RequestPayload(userId, 1, "gem_pack", cb));
		// A payload result of 0 counts as success here, as it does for the purchase checks below.
		Assert.Equal(0, (int)payload.result);

		EmIAP.Create();
		RecordingIAP iap = new RecordingIAP();
		iap.BuyConsumable("gem_pack", payload.payloadId);
		// With the test hook off, the purchase reports _failTextID and an unpaid result.
		Assert.Equal(iap._failTextID, iap.msgID);
		Assert.False(iap.result.paid);

		// Even if the unpaid receipt is sent on, the server does not verify it.
		respPurchaseItem purchase = Call<respPurchaseItem>(cb => SlWebPayment.Inst.RequestPurchaseItem(payload.payloadId, "", 0, iap.result.orderId, iap.result.receipt, cb));
		Assert.NotEqual(0, (int)purchase.result);
		Assert.False(_server.IsPaid(payload.payloadId));
	}

	[Fact]
	public void PurchasePaidByTestHookIsVerified()
	{
		string userId = NewAccount("g-test-4");
		respPayload payload = Call<respPayload>(cb => SlWebPayment.Inst.RequestPayload(userId, 1, "gem_pack", cb));
		EmIAP.Create();
		// The hook is set before BuyConsumable so this purchase comes back paid, reported with
		// msgID 0.
		BillingClient.SetTestPaid(true);
		RecordingIAP iap = new RecordingIAP();
		iap.BuyConsumable("gem_pack", payload.payloadId);
		Assert.Equal(0, iap.msgID);

		respPurchaseItem purchase = Call<respPurchaseItem>(cb => SlWebPayment.Inst.RequestPurchaseItem(payload.payloadId, "", 0, iap.result.orderId, iap.result.receipt, cb));
		Assert.Equal(0, (int)purchase.result);
		Assert.True(_server.IsPaid(payload.payloadId));
	}
}
