using UnityEngine;
using System;

#if UNITY_EDITOR
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
#endif

public class MCSendPacket : MonoBehaviour 
{
	public static MCSendPacket Instance
	{
		get
		{
			MCSendPacket instance = InstanceAvatar.Get<MCSendPacket>();
			
			if( instance == null )
			{
				GameObject go = new GameObject( typeof(MCSendPacket).ToString() );
				instance = go.AddComponent< MCSendPacket >();
				InstanceAvatar.Add( instance );            
			}

			return instance;
		}
	}


	private void Awake() 
	{
		DontDestroyOnLoad( gameObject );		
	}

	private void OnDestroy()
	{
		InstanceAvatar.Remove< MCSendPacket >();
	}

	public Popup_MessageBox ShowError( eServerResult result )
	{				
		string ErrorMessage = SlXmlMgr.Instance.GetString("ErrorMessage", "msg" + SlXmlMgr.Instance.Langshort + "_string", (int)result);
		return Popup_MessageBox.Create( ErrorMessage, "UIErrorSnd", string.Empty, "Alram");
	}

	public void SendPacket< T >( string Url, T packet, MCFakeServer.ResponseHandlerCallback Callback )
	{
		MCFakeServer.Instance.RecvPacket< T >( packet, Callback );
	}
    #region Stage

	public void SendStageStart( long stageID, eStageType stageType, int use, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_StageStart packet = new Packet_StageStart();
		packet.stageID = stageID;
		packet.stageType = (int)stageType;

		switch( stageType )
		{				
		case eStageType.NORMAL: case eStageType.STORY:
			packet.usePick = use;	
			Singleton<GameInfo>.Instance.AddStageRetry( stageID );
			break;

		default:		
			packet.useShovel = use;			
			break;
		}

		SendPacket< Packet_StageStart >
		( 
			string.Empty,
			packet,			
			( object RecvData ) =>
			{
				Callback( RecvData );	
			}
		);	
	}	

    //스테이지 클리어
	public void SendStageClear( int episode, long stageID, int score,  int addCoin, bool isUserStage, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_StageClear packet = new Packet_StageClear();
		packet.stageType			= (int)Singleton<GameInfo>.Instance.StageType;
		packet.stageID				= stageID;
		packet.score				= score;
		packet.addCoin				= addCoin;
		packet.isUserStage			= isUserStage;
		packet.episode				= episode;




		SendPacket< Packet_StageClear >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{		
				RecvStageClear( RecvData );
				Callback( RecvData );													
			}
		);
	}

	public void RecvStageClear( object o)
	{
		Recv_StageClear packet = o as Recv_StageClear;
		if( packet != null )
		{
            //클리어 정보를 새로 생성하고 업데이트.
            StageClearInfo stageClearInfo = new StageClearInfo();
            stageClearInfo.ID = packet.stageID;
            stageClearInfo.BestScore = packet.score;
            stageClearInfo.UpdateStar();
            stageClearInfo.Updated = true;
            Singleton<UserInfoManager>.Instance.AddStageClear(stageClearInfo);
           


            if (packet.nextStageID > Singleton<UserInfoManager>.Instance.StageIndex)
		    {
			    long oldStageID = Singleton<UserInfoManager>.Instance.StageIndex;
			    Singleton<UserInfoManager>.Instance.StageIndex = packet.nextStageID;
                Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.UpdateStagePos;

		        if( Singleton<StringData>.Instance.GetInt( "ActReview" ) == packet.nextStageID )
			        Singleton<GameInfo>.Instance.MainSceneMsg = eMainSceneMsg.Review;

			    //로그
			    MonoSingleton<RenviliaLog>.Instance.Log( eLog.NewStageClear, oldStageID, packet.score, InstanceAvatar.Get<StageManager>().StageTurn, InstanceAvatar.Get<StageManager>().GameElapsedTurn, Singleton<GameInfo>.Instance.GetStageTry( packet.stageID ) );            
			    Firebase.Analytics.FirebaseAnalytics.LogEvent("UpdateStage", "stage", packet.nextStageID);
            }
        }
	}
#endregion

	#region Shop
	//상점
	public void SendBuyShopGoods( int index, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_BuyShopGoods packet = new Packet_BuyShopGoods();
		packet.goodsIndex = index;			
			
		SendPacket< Packet_BuyShopGoods >
		( 
			string.Empty,
			packet,			
			( object RecvData ) =>
			{							
				Callback( RecvData );													
			}
		);
	}

	public void SendBuyStageItem( int itemIndex, int count, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_BuyStageItem packet = new Packet_BuyStageItem();
		packet.itemIndex = itemIndex;
		packet.count = count;

		SendPacket< Packet_BuyStageItem >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{							
				Callback( RecvData );													
			}
		);
	}
	#endregion

    #region Adventure
	public void SendBuyAdventurer( int idAdventurer, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_BuyAdventurer packet = new Packet_BuyAdventurer();
		packet.idAdventurer = idAdventurer;

		SendPacket< Packet_BuyAdventurer >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{							
				Callback( RecvData );									
			}
		);
	}	

	public void SendAdventurerEquip( int idAdventurer, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_AdventurerEquip packet = new Packet_AdventurerEquip();
		packet.idAdventurer = idAdventurer;

		SendPacket< Packet_AdventurerEquip >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null )
					Callback( RecvData );													
			}
		);
	}

	public void SendAdventurerSendExplore( int idAdventurer, //모험가 아이디
										   long returnToBaseTime, //타이머 복귀 시간
										   string timerName, //타이머 스트링 CODE
										   MCFakeServer.ResponseHandlerCallback Callback ) 
	{
			Packet_AdventurerSendExplore packet = new Packet_AdventurerSendExplore();
			packet.idAdventurer = idAdventurer;
		packet.returnToBaseTime = returnToBaseTime;
		packet.timerName = timerName;

		SendPacket<Packet_AdventurerSendExplore>
			( 
				string.Empty,
				packet,
				( object RecvData ) =>
				{
					Recv_AdventurerSendExplore recv = RecvData as Recv_AdventurerSendExplore;

					Singleton<UserInfoManager>.Instance.Coin -= recv.dirtCoin;
					InstanceAvatar.Get<SoundManager>().PlayEffectSound( "UIItemBuy", 1f );

					if ( Callback != null )
						Callback(RecvData);
				}
			);
	}

	public void SendAdventurerQuickQuitExplore( int idAdventurer, int needCost, MCFakeServer.ResponseHandlerCallback Callback )
	{
			Packet_AdventurerQuickQuitExplore packet = new Packet_AdventurerQuickQuitExplore();
			packet.idAdventurer = idAdventurer;
			packet.cost = needCost;

			SendPacket<Packet_AdventurerQuickQuitExplore>
			(
				string.Empty,
				packet,
				( object RecvData ) =>
				{
					if ( Callback != null )
						Callback(RecvData);
				}
			);
	}

	public void SendAdventurerReceiveReword( int idAdventurer, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_AdventurerReceiveReward packet = new Packet_AdventurerReceiveReward();
		packet.idAdventurer = idAdventurer;
		
		SendPacket<Packet_AdventurerReceiveReward>
		(
			string.Empty,
			packet,
			( object RecvData ) => 
			{
				if (Callback != null)
					Callback(RecvData);
			}
		);
	}	

	public void SendAdventurerCombine( int idMainAdventurer, int idSubAdventurer, int needDirtCoin, MCFakeServer.ResponseHandlerCallback Callback )
	{
			Packet_AdventurerCombine packet = new Packet_AdventurerCombine();
			packet.idMainAdventurer = idMainAdventurer;
			packet.idSubAdventurer = idSubAdventurer;
			packet.needDirtCoin = needDirtCoin;

			SendPacket<Packet_AdventurerCombine>
			(
				string.Empty,
				packet,
				( object RecvData ) => 
				{
					if (Callback != null)
						Callback(RecvData);
				}
			);
	}

	public void SendAdventurerCollectReceiveReward( int collectID, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_AdventurerCollectReceiveReward packet = new Packet_AdventurerCollectReceiveReward();
		packet.collectID = collectID;

		SendPacket<Packet_AdventurerCollectReceiveReward>
		(
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if (Callback != null)
					Callback(RecvData);
			}
		);
	}
	#endregion

	#region Scientist
	public void SendBuyScientist( MCFakeServer.ResponseHandlerCallback Callback)
	{
		Packet_BuyScientist packet = new Packet_BuyScientist();

		SendPacket< Packet_BuyScientist >
		(
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null)
					Callback( RecvData );
			}
		);
	}

	public void SendOreResearch( eOreName oreMain, int instanceCost, eOreResearchState oreState, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_OreResearch packet = new Packet_OreResearch();
		packet.ore = oreMain;
		packet.state = oreState;
		packet.instanceCost = instanceCost;

		SendPacket< Packet_OreResearch >
		(
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null)
					Callback( RecvData );
			}
		);
	}

	public void SendOreCombine( long mainOre, long subOre, int result, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_OreCombine packet = new Packet_OreCombine();
		packet.mainOre = mainOre;
		packet.subOre = subOre;
		packet.result = result;


		SendPacket< Packet_OreCombine >
		(
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null)
					Callback( RecvData );
			}
		);
	}

	public void SendOreInventorySlot( MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_BuyOreInventorySlot packet = new Packet_BuyOreInventorySlot();

		SendPacket< Packet_BuyOreInventorySlot >
		(
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null)
					Callback( RecvData );
			}
		);
	}
	#endregion



	#region User

	public void SendStageListInfo( string userID, long[] stageLIST, bool isEmptyStageText, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_StageListInfo packet = new Packet_StageListInfo();
		packet.targetuserID = userID;	
		packet.stageLIST = stageLIST;
		packet.isEmptyStageText = isEmptyStageText;

		SendPacket< Packet_StageListInfo >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{							
				if( Callback != null )
					Callback( RecvData );
			}
		);
	}	

	// 나의 정보
	public void SendMyUserInfo( MCFakeServer.ResponseHandlerCallback Callback )
	{
		Recv_MyUserInfo send = new Recv_MyUserInfo();
		send.save = null;

		User myUser = Singleton<UserInfoManager>.Instance.MyUser;
		string saveData = myUser.LoadFromLocal();
		if( !string.IsNullOrEmpty( saveData ) )
		{
			send.save = myUser.FromSave( saveData );						
		}

		//서버에서 꺼낸다음 진짜 GameSave로 바꿔주면 된다.
		if( Singleton<NetConfig>.Instance.IsOnline )
		{			
			if( send.save == null )
				send.save = new GameSave();

			SlWebUserData.Inst.RequestMyUserInfo( Singleton<GameInfo>.Instance.userId, delegate( string recvData ) 
			{	
				respMyUserInfo resp = JsonUtility.FromJson< respMyUserInfo >( recvData );
				if( resp.result != eServerResult.OK )
				{
					Popup_MessageBox pop = Popup_MessageBox.ShowError( resp.result );
					pop.OnOK = Quit;
					pop.OnCancel = Quit;
					return;
				}
				
				RenviliaLog.Log( string.IsNullOrEmpty( saveData ) + " " + ( resp.userPrivateData.updateTime >= send.save.privateData.updateTime ) + " " + ( resp.userBaseData.userId != send.save.baseData.userId ) );

				//서버에 저장된 시간이 더 크다면 서버에 있는 정보로 UserInfoManager를 설정한다.
				if( string.IsNullOrEmpty( saveData ) || resp.userPrivateData.updateTime >= send.save.privateData.updateTime || resp.userBaseData.userId != send.save.baseData.userId ) 
				{
					if( resp.userBaseData.userId != send.save.baseData.userId )
					{
						User.DeleteSave();

						send.save.Clear();
					}

					if( string.IsNullOrEmpty( resp.userBaseData.userId ) )
					{
						myUser.UserID = Singleton<GameInfo>.Instance.userId;
						
						//스키마에서 가져오는게 아니라서 아예 초기화를 해버린다.
						User.SetInit( Singleton<UserInfoManager>.Instance.MyUser.BaseData );
						
						User.SetInit( Singleton<UserInfoManager>.Instance.MyUser.PrivateData );
						
						stUserStage[] userStages = new stUserStage[Singleton<StringData>.Instance.GetInt( "MaxUserStageSlot" )];
						
						Singleton<UserInfoManager>.Instance.MyUser.userStages = userStages;
						User.SetInit( userStages );						
						Singleton<UserInfoManager>.Instance.MyUser.ItemFromJson( Singleton<UserInfoManager>.Instance.MyUser.PrivateData.items );

						OnSaveGameData( ( RecvData) =>
						{							
							if( ( (respSaveGameData)RecvData ).result == eServerResult.OK )
								GetMyUserInit( Callback );
						});		
						return;
					}

					send.save.baseData = resp.userBaseData;
					send.save.privateData = resp.userPrivateData;
					send.save.userStages = resp.userStageData;

					Callback( send );
				}
				else
				{
					long otherPlayed = 0;
					int loopLength = send.save.userStages.Length < resp.userStageData.Length ? send.save.userStages.Length : resp.userStageData.Length;
					
					for( int i = 0; i < loopLength; i ++ )
					{
						send.save.userStages[i].likeCnt = resp.userStageData[i].likeCnt;
						send.save.userStages[i].playCnt = resp.userStageData[i].playCnt;
						otherPlayed += send.save.userStages[i].playCnt;
					}
					if( send.save.privateData.prePlayedUserStagePoint < otherPlayed )
					{
						long play = otherPlayed - send.save.privateData.prePlayedUserStagePoint;
						send.save.privateData.userStageGainCoin += Singleton<StringData>.Instance.GetInt( "FriendPlayGainDirt" ) * (int)play;
						send.save.privateData.prePlayedUserStagePoint = otherPlayed;	
					}

					Callback( send );

					OnSaveGameData( null );
				}

			} );
		}
		else
		{
			//로컬테스트용
			if( send.save == null )
			{
				send.save = myUser.FromSave( myUser.ToSave() );
			}			     

			Callback( send );
		}
	}

	protected void GetMyUserInit( MCFakeServer.ResponseHandlerCallback callBack )
	{
		Recv_MyUserInfo send = new Recv_MyUserInfo();

		send.save.userStages = new stUserStage[0];
		send.save.userStagePlay = string.Empty;
		
		SlWebUserData.Inst.RequestMyUserInfo( Singleton<GameInfo>.Instance.userId, delegate( string recvData ) 
			{	
				respMyUserInfo resp = JsonUtility.FromJson< respMyUserInfo >( recvData );
				if( resp.result != eServerResult.OK )
				{
					Popup_MessageBox pop = Popup_MessageBox.ShowError( resp.result );
					pop.OnOK = Quit;
					pop.OnCancel = Quit;
					return;
				}


				send.save.baseData = resp.userBaseData;
				send.save.privateData = resp.userPrivateData;
				send.save.userStages = resp.userStageData;

				callBack( send );
			} );
	}

	//다른 유저의 정보들에 대한 요청
	public void SendUserInfo( string[] users, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_UserInfo packet = new Packet_UserInfo();
		packet.targetUserIdLIST = users;

		SendPacket< Packet_UserInfo >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{							
				{
					if( Callback != null )
						Callback( RecvData );													
				}
			}
		);
	}


	//유저스테이지 저장
	public void SendSaveUserStage( UserStage userStage, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_SaveUserStage packet = new Packet_SaveUserStage();
		packet.userStage = userStage.CopyTo();
		
		SendPacket< Packet_SaveUserStage >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null )
					Callback( RecvData );
			}
		);
	}
	//유저스테이지 삭제
	public void SendDeleteUserStage( long stageID, MCFakeServer.ResponseHandlerCallback Callback )
	{
		UserStage stage = Singleton<UserStageManager>.Instance.GetStage( stageID );
		if( stage == null )
			return;
		
		if(stage._userID != Singleton<UserInfoManager>.Instance.MyUser.UserID)
			return;
		
		Packet_DeleteUserStage packet = new Packet_DeleteUserStage();
		packet.stageID = stageID;
		
		SendPacket< Packet_DeleteUserStage >
		( 
			string.Empty,
			packet,
			null		
		);
	}
	
	//유저스테이지를 회원 공용으로
	public void SendUserStageSetPublic( long stageID, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_UserStageSetPublic packet = new Packet_UserStageSetPublic();
		packet.stageID = stageID;

		SendPacket< Packet_UserStageSetPublic >
		( 
			string.Empty,
			packet,
			null
		);
	}
	
	//유저 스테이지 슬롯 확장
	public void SendBuyUserStageSlot( MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_BuyUserStageSlot packet = new Packet_BuyUserStageSlot();
		
		SendPacket< Packet_BuyUserStageSlot >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null )
					Callback( RecvData );
			}
		);
	}		



	
	//유저스테이지 더트 요청
	public void SendGetMyStageGainDirt( MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_GetMyStageGainDirt packet = new Packet_GetMyStageGainDirt();
		
		SendPacket< Packet_GetMyStageGainDirt >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null )
					Callback( RecvData );
			}
		);
	}

	public void SendMyFriendList( MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_MyFriendList packet = new Packet_MyFriendList();
		
		SendPacket< Packet_MyFriendList >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null )
					Callback( RecvData );
			}
		);		
	}
		
	//추천
	public void SendRecommendEditorList( MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_RecommendEditorList packet = new Packet_RecommendEditorList();
		
		SendPacket< Packet_RecommendEditorList >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null )
					Callback( RecvData );
			}
		);		
	}
	//최신
	public void SendRandomUserList( MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_RandomUserList packet = new Packet_RandomUserList();
		
		SendPacket< Packet_RandomUserList >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null )
					Callback( RecvData );
			}
		);		
	}

	#endregion

	#region Friend

	public void SendReceiveFriendShipReward( MCFakeServer.ResponseHandlerCallback Callback)
	{
		Packet_ReceiveFriendShipReward packet = new Packet_ReceiveFriendShipReward();

		SendPacket< Packet_ReceiveFriendShipReward >
		(
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null)
					Callback( RecvData );
			}
		);
	}
	#endregion

	#region SlotMachine

	public void SendStartSlotMechine( int rewardIndex, int cost, MCFakeServer.ResponseHandlerCallback Callback)
	{
		Packet_StartSlotMechine packet = new Packet_StartSlotMechine();
		packet.rewardIndex = rewardIndex;
		packet.diaCost = cost;

		SendPacket< Packet_StartSlotMechine >
		(
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null)
					Callback( RecvData );
			}
		);
	}
	#endregion

	public void SendOpenEpisode( int episode, int cost, MCFakeServer.ResponseHandlerCallback Callback)
	{
		Packet_OpenEpisode packet = new Packet_OpenEpisode();
		packet.currEpisode = episode;
		packet.cost = cost;

		SendPacket< Packet_OpenEpisode >
		(
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null)
					Callback( RecvData );
			}
		);
	}

	#region Mail
	public void SendGetMailList( MCFakeServer.ResponseHandlerCallback Callback )
	{
		if( Singleton<NetConfig>.Instance.IsOnline )
		{
			long identify = Help.HashID;
            Indicator.Show(true, identify);
		    
			SlWebMail.Inst.RequestMailList(Singleton<UserInfoManager>.Instance.MyUser.UserID, delegate( string recvData )
			{
                Indicator.Show(false, identify);

                respMailList recv = JsonUtility.FromJson<respMailList>( recvData );
				if( recv.result != eServerResult.OK )
				{
					Popup_MessageBox.ShowError( recv.result  );
					return;
				}
				Mail.Parsing( recv.listMail );
				Singleton<GameInfo>.Instance.IsUpdatedMail = false;
				if( Callback != null )
				Callback( null );	
					
			} );		
		}
		else
		{
			Singleton<GameInfo>.Instance.IsUpdatedMail = false;
			if( Callback != null )
			Callback( null );	
		}
	}
	
	//메일보상받기
	public void SendMailReceive( string mailID, MCFakeServer.ResponseHandlerCallback Callback )
	{

		Packet_MailReceive packet = new Packet_MailReceive();
		packet.mailID = mailID;

		SendPacket< Packet_MailReceive >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{	
				if( Callback != null )
					Callback( RecvData );
			}
		);
	}
	#endregion
		
	//업데이트된 업적
	public void SendUpdateAchieve( Achievement[] achieves, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_UpdateAchieve packet = new Packet_UpdateAchieve();
		packet.achieves = achieves;
	}
	
	//업적보상받기
	public void SendRecieveAchieveReward( Achievement achieve, MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_RecieveAchieveReward packet = new Packet_RecieveAchieveReward();
		packet.achieve = achieve;
		
		SendPacket< Packet_RecieveAchieveReward >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{				
				if( Callback != null )
					Callback( RecvData );
			}
		);
	}
	
	#region FreeText
	
	public void SendNotice( MCFakeServer.ResponseHandlerCallback Callback )
	{
		Packet_Notice packet = new Packet_Notice();
		
		SendPacket< Packet_Notice >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null )
					Callback( RecvData );
			}
		);
	}
	#endregion	
	
	#region PromotionVoucher
	//아이템지급요청(창고로 들어가는지 체크해줘야한다.)
	public void SendItemUpdate( int[] itemIndexes, int[] itemCounts, MCFakeServer.ResponseHandlerCallback Callback  )
	{
		Packet_ItemUpdate packet = new Packet_ItemUpdate();
		packet.itemIndexes = itemIndexes;
		packet.itemCounts = itemCounts;
		
		SendPacket< Packet_ItemUpdate >
		( 
			string.Empty,
			packet,
			( object RecvData ) =>
			{
				if( Callback != null )
					Callback( RecvData );				
			}
		);
	}
	
	#endregion	
	
	#region Guild
	
	public void SendCreateMail( Mail mail, MCFakeServer.ResponseHandlerCallback Callback )
	{
		if( Singleton<NetConfig>.Instance.IsOnline )
		{
			long identify = Help.HashID;
            
            Indicator.Show(true, identify );

		    SlWebMail.Inst.RequestSendMail( mail.senderID, mail.targetID, mail.ToJson(), delegate( string recvData )
            {
                Indicator.Show(false, identify);

                respSendMail recv = JsonUtility.FromJson<respSendMail>( recvData );
                if( recv.result != eServerResult.OK )
                {
                    Popup_MessageBox.ShowError( recv.result );
                    if( Callback != null )
                        Callback( false );
                }
                else
                {
                    Singleton<GameInfo>.Instance.IsUpdatedMail = true;

                    if( Callback != null )
                        Callback( true );
                }		
            } );
		}
		else
		{
			if( mail.targetID == Singleton<GameInfo>.Instance.userId )
			{
				Singleton<GameInfo>.Instance.IsUpdatedMail = true;
				Singleton<UserInfoManager>.Instance.AddMail( mail );
			}
			if( Callback != null )
				Callback( true );
		}
	}
	
	public void SendRemoveMail( string[] mails, MCFakeServer.ResponseHandlerCallback Callback )
	{
	}

	#endregion
	#region Attend

	public void OnVersion( MCFakeServer.ResponseHandlerCallback Callback )
	{
		if( Singleton<NetConfig>.Instance.IsOnline )
		{
			SlWebVersion.Inst.RequestCurClientVer( Singleton<GameInfo>.Instance.loginPlatform.ToString(), delegate( string recvData ) 
			{
				respCurClientVer recv = JsonUtility.FromJson<respCurClientVer>( recvData );
				
				if( recv.result != eServerResult.OK )
				{
					switch( recv.result )
					{
					case eServerResult.CurClientVer_InvalidPlatform:
					case eServerResult.CurClientVer_ResFailed:
						Popup_MessageBox pop = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10038), string.Empty, string.Empty, "Alram" );
						pop.OnOK = Application.Quit;
						pop.OnCancel = Application.Quit;
						break;
					default:
						Popup_MessageBox.Create("ver error", "UIErrorSnd", string.Empty, "Alram" );
						break;
					}
					return;
				}
				
				if(Singleton<GameInfo>.Instance.bundleVersionCode < recv.curVer)				
				{
					Popup_MessageBox pop = Popup_MessageBox.Create(SlXmlMgr.Instance.GetUIText(10021), string.Empty, string.Empty, "Alram" );
					pop.OnOK = GoStore;
					pop.OnCancel = GoStore;
					return;
				}
				
				
				Callback( Singleton<GameInfo>.Instance.bundleVersionCode >= recv.curVer );							
			} );
			
			
		}
		else
		{
			Callback( true ) ;
		}
	}

	protected void GoStore()
	{
		SlBaseNative.Inst.GoStore();
		Application.Quit();
	}

	#endregion

	#region UserData

	public void OnSaveGameData( MCFakeServer.ResponseHandlerCallback Callback )
	{	
		if( Singleton<NetConfig>.Instance.IsOnline )
		{
			long identify = Help.HashID;
            
            Indicator.Show(true, identify );

		    User user = Singleton<UserInfoManager>.Instance.MyUser;
		    string userBase = user.ToJson();

			SlWebUserData.Inst.RequestSaveGameData( user.UserID, user.BaseData, user.PrivateData, user.userStages, user._userStagePlayLIST.ToArray(), user._userStageLikeLIST.ToArray(), user._removedMailLIST.ToArray(), delegate( string recvData )
            {
                Indicator.Show(false, identify);
			
			    respSaveGameData recv = JsonUtility.FromJson<respSaveGameData>( recvData );
			    if( recv.result == eServerResult.OK )
			    {
				    user._userStagePlayLIST.Clear();
				    user._userStageLikeLIST.Clear();
				
				    MonoSingleton<PromotionManager>.Instance.SendPromotion();
				
				
				    //이력보내기
				    stLog[] writelog = MonoSingleton<RenviliaLog>.Instance.GetLog();
				    if( 0 < writelog.Length )
				    {
					    long identifyLog = Help.HashID;
					    Indicator.Show( true, identifyLog );
					    SlWebLog.Inst.RequestSendListLog( Singleton<GameInfo>.Instance.userId, writelog, delegate( string logRecv )
					    {
						    Indicator.Show( false, identifyLog );
						    
						    respSendListLog logQueryResult = JsonUtility.FromJson<respSendListLog>( logRecv );
						    if( logQueryResult.result == eServerResult.OK )
						    {
							    MonoSingleton<RenviliaLog>.Instance.DeleteLog();
						    }
						    else
						    {
							    Popup_MessageBox.ShowError( logQueryResult.result );
						    }
					    });
					
					    if( Callback != null )
						    Callback( recv );
				    }
				    else	
				    {
					    if( Callback != null )
						    Callback( recv );
				    }
			    }
			    else
			    {
				    //실패한 결과. 이력도 보내지 않음													
				    if( Callback != null )
					    Callback( recv );
			    }   
            });						
		}
		else
		{
			//기존방식
			if( Callback != null )
				Callback( null );
		}	
	}

	public void OnSaveGameDataAndQuit( MCFakeServer.ResponseHandlerCallback Callback )
	{	
		if( Singleton<NetConfig>.Instance.IsOnline )
		{
			long identify = Help.HashID;			
			Indicator.Show( true, identify );
			
			User user = Singleton<UserInfoManager>.Instance.MyUser;
			string userBase = user.ToJson();
			SlWebUserData.Inst.RequestSaveGameData( user.UserID, user.BaseData, user.PrivateData, user.userStages, user._userStagePlayLIST.ToArray(), user._userStageLikeLIST.ToArray(), user._removedMailLIST.ToArray(), delegate( string recvData )
			                   {
				Indicator.Show( false, identify );
				
				respSaveGameData recv = JsonUtility.FromJson<respSaveGameData>( recvData );
				if( recv.result == eServerResult.OK )
				{
					user._userStagePlayLIST.Clear();
					user._userStageLikeLIST.Clear();
					
					MonoSingleton<PromotionManager>.Instance.SendPromotion();
					
					
					//이력보내기
					stLog[] writelog = MonoSingleton<RenviliaLog>.Instance.GetLog();
					if( 0 < writelog.Length )
					{
						long identifyLog = Help.HashID;
						Indicator.Show( true, identifyLog );
						SlWebLog.Inst.RequestSendListLog( Singleton<GameInfo>.Instance.userId, writelog, delegate( string logRecv )
						                                 {
							Indicator.Show( false, identifyLog );
							
							respSendListLog logQueryResult = JsonUtility.FromJson<respSendListLog>( logRecv );
							if( logQueryResult.result == eServerResult.OK )
							{
								MonoSingleton<RenviliaLog>.Instance.DeleteLog();
							}
							else
							{
								Popup_MessageBox.ShowError( logQueryResult.result );
							}
						});
						
						if( Callback != null )
							Callback( recv );
					}
					else	
					{
						if( Callback != null )
							Callback( recv );
					}
				}
				else
				{
					//실패한 결과. 이력도 보내지 않음													
					if( Callback != null )
						Callback( null );
				}   
			});						
		}
		else
		{
			//기존방식
			if( Callback != null )
				Callback( null );
		}	
	}
	#endregion



	#region UserManager
	//유저정보요청
	public void SendFindUser( string[] targets, MCFakeServer.ResponseHandlerCallback Callback )
	{
		if( Singleton<NetConfig>.Instance.IsOnline )
		{
			long identify = Help.HashID;
            Indicator.Show(true, identify);
		
			SlWebUserData.Inst.RequestFindUser( targets, delegate( string recvData ) 
			   {
				   Indicator.Show( false, identify );
				
				   respFindUser recv = JsonUtility.FromJson<respFindUser>( recvData );
				
				   if( Callback != null )
					   Callback( recv );
			});
		}
		else
		{
			respFindUser recv = new respFindUser();
			recv.datas = new stUserBaseData[0];
			Callback( recv );
		}
	}

	//스테이지 관련
	public void SendUserStageLike( string userID, long stageID, MCFakeServer.ResponseHandlerCallback callBack )
	{	
		User user = Singleton<UserInfoManager>.Instance.MyUser;
		int resultLikeCnt = user.AddUserStageLike( userID, stageID );
		
		if( callBack != null )
			callBack( resultLikeCnt );
	}
	
	public void SendUserStagePlay( string userID, long stageID, MCFakeServer.ResponseHandlerCallback callBack )
	{
		if( Singleton<GameInfo>.Instance.userId != userID )
		{
			User user = Singleton<UserInfoManager>.Instance.MyUser;	
			user.AddUserStagePlay( userID, stageID );
		}
		
		if( callBack != null )
			callBack( null );
	}
	#endregion	
	
	#region Friend
	//친구에게 나의 곡괭이를 선물
	public void SendUserPickaxe( string userID, MCFakeServer.ResponseHandlerCallback callBack )
	{
		if( Singleton<GameInfo>.Instance.userId == userID )
			return;
		
		User user = Singleton<UserInfoManager>.Instance.MyUser;
		if( user.IsEnableSendPickaxe( userID ) )
		{
			long nextPickaxeToFriend = Singleton<StringData>.Instance.GetInt( "NextPickaxeToFriend" );
			user.AddSendFriendPickaxeTime( userID, DateTime.UtcNow.AddSeconds( nextPickaxeToFriend ).Ticks );
			
			//pickaxe
			Mail mail = Mail.CreateMail(user.UserID, user.NickName, userID, eMailType.ITEM, string.Empty, 1000003, 1, "[post] 1010", Mail.ExpiredTime(), Static._createMailIdenty);
			Instance.SendCreateMail(mail, null);
		}	
	}
	
	#endregion
	#region Help
	public void Quit()
	{
		Application.Quit();
	}

	static readonly DateTime UnixEpoch = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
	public static DateTime ToLocalTime( long tick )
	{
		return UnixEpoch.AddMilliseconds( tick ).ToLocalTime();
	}

	#endregion
}
