// Stand-in for the ad/analytics, store and attribution SDKs and plug-in namespaces.
using System;
using UnityEngine;

public class SDKManager
{
	public enum VideoLimit { FreeSpeedUp, LevelReward }
	static SDKManager instance;
	public static SDKManager Instance => instance ?? (instance = new SDKManager());
	public void InitSDK() => Debug.Log("[sdk] init");
	public void ShowVideo(Action onFinish, string place) { Debug.Log("[ad] video " + place); onFinish?.Invoke(); }
	public void AnalyticVideoEntry(string place) => Debug.Log("[analytics] video entry " + place);
	public void AnalyticLevel() => Debug.Log("[analytics] level");
	public void ShowBanner() => Debug.Log("[ad] banner");
	public void LoadVideo() => Debug.Log("[ad] load video");
	public void LoadFullVideo() => Debug.Log("[ad] load full video");
	public void ShowFeed() => Debug.Log("[ad] show feed");
	public void HideFeed() => Debug.Log("[ad] hide feed");
}

public class Purchaser
{
	// Only a test sets this.
	public static bool noAdsPurchased;
	public static int didPurchasedNoAds() => noAdsPurchased ? 1 : 0;
}

public class BaseTenjin : MonoBehaviour
{
	public string apiKey, sharedSecret;
	public virtual void Init(string apiKey) { this.apiKey = apiKey; }
	public virtual void Init(string apiKey, string sharedSecret) { this.apiKey = apiKey; this.sharedSecret = sharedSecret; }
}

public class AndroidTenjin : BaseTenjin { }

namespace Umeng.GA { public enum BonusSource { 视频奖励, 离线收益, 关卡产出, 建筑收益 } }
namespace Sirenix.OdinInspector { class Placeholder { } }
namespace UnityEngine.Purchasing { class Placeholder { } }
namespace UnityEngine.Store { class Placeholder { } }
namespace CoinPlayerPlugin { class Placeholder { } }
