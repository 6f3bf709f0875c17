using UnityEngine.SocialPlatforms;

namespace Cute
{
	/// <summary>
	/// Receives the results of the achievement requests of <see cref="AchievementManager"/>.
	/// </summary>
	public interface IAchievementCallback
	{
		void OnReleaseAchievement(bool success);

		void OnProceedAchievement(bool success);

		void OnLoadAchievements(IAchievement[] achievements);

		void OnLoadAchievementDescriptions(IAchievementDescription[] descriptions);
	}
}
