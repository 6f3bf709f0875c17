using System;
using Cute;

/// <summary>
/// Sign-in to the platform's social services (the phone platforms' game accounts and Facebook),
/// which link a player's data to an account. This client runs on PC, where none of these services
/// exists: a sign-in is always answered as failed and no account id is ever known.
/// </summary>
public class SocialServiceUtility
{
	private static SocialServiceUtility _instance;

	public static SocialServiceUtility Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SocialServiceUtility();
			}
			return _instance;
		}
	}

	/// <summary>The signed-in platform account's id; empty while signed out.</summary>
	public string SocialServiceUserId { get; private set; }

	/// <summary>The signed-in Facebook account's id; empty while signed out.</summary>
	public string FaceBookAccountId { get; private set; }

	private SocialServiceUtility()
	{
		SocialServiceUserId = string.Empty;
		FaceBookAccountId = string.Empty;
	}

	/// <summary>The platform's account type (CuteNetworkDefine.ACCOUNT_TYPE); none on PC.</summary>
	public static int GetSocialServiceType()
	{
		return (int)CuteNetworkDefine.ACCOUNT_TYPE.NONE;
	}

	/// <summary>The platform's account service name, shown in messages; none on PC.</summary>
	public static string GetSocialServiceName()
	{
		return string.Empty;
	}

	public void SignIn(Action<bool> callback)
	{
		SocialServiceUserId = string.Empty;
		callback(false);
	}

	public void SignOut()
	{
		SocialServiceUserId = string.Empty;
	}

	public void FbSignIn(Action<bool> callback)
	{
		FaceBookAccountId = string.Empty;
		callback(false);
	}

	public void FbSignOut()
	{
		FaceBookAccountId = string.Empty;
	}
}
