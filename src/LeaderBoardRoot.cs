/*
 * Shows the player's rank and score for the level they just finished, and opens that level's
 * leaderboard. Awake installs OnScoreSubmited as SaveManager's leaderboard callback. On success it
 * builds a field name from the number in StorySelection.LastLevelFinished, reads that GPGSIds
 * field by reflection, and asks Social.LoadScores for that board. OnScoresRecevied finds the local
 * user's entry, slides this object down and fills the two labels. ShowLeaderbord resolves the same
 * id and passes it to SocialManager.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderBoardRoot : MonoBehaviour
{
	public UnityEngine.UI.Text RankLabel;
	public UnityEngine.UI.Text ShurikenLabel;

	/// <summary>
	/// Vertical distance the panel slides when the player's rank is found; Awake widens it to -200
	/// on iPhone X.
	/// </summary>
	float m_RankSlideLength = -90;

	public void Awake()
	{
		if( NindashTools.IsIphoneX() )
		{
			m_RankSlideLength = -200;
		}

		// Plain assignment, so this replaces whatever handler SaveManager held before.
		SaveManager.OnLeaderboardAnswer = OnScoreSubmited;
	}

	public void OnScoreSubmited( bool succes )
	{
		Debug.Log("OnScoreSubmited");

		if( succes )
		{
			int levelNumberID = 0;
			Debug.Log("REPORT LEADERBOARD /////////////////////////////////////////////");

			// Only the first token of the split name is parsed; if it is not a number,
			// levelNumberID stays 0.
			int.TryParse( StorySelection.LastLevelFinished.Split(NindashTools.LevelNameSplitters, System.StringSplitOptions.RemoveEmptyEntries)[0], out levelNumberID );

			// D2 pads to two digits, e.g. level 7 gives "leaderboard_level_07" and level 16 gives
			// "leaderboard_level_16".
			string leaderboadName = "leaderboard_level_" + string.Format("{0:D2}", levelNumberID);

			// GetValue(null) works because the field is read as static; a missing field leaves
			// constId empty, and LoadScores is still called with it.
			System.Reflection.FieldInfo info = typeof(GPGSIds).GetField( leaderboadName );

			string constId = string.Empty;
			if( info != null )
			{
				constId = (string)info.GetValue(null);	
			}

			Debug.Log( "LoadScores:" + leaderboadName );

			Social.LoadScores(constId, OnScoresRecevied); 
		}
	}

	public void OnScoresRecevied(IScore[] result)
	{
		Debug.Log("OnScoresRecevied");

		if (result.Length > 0) 
		{
			Debug.Log("Got " + result.Length + " scores");
			string msg = "Leaderboard:\n";
			foreach (IScore score in result)
			{
				// Only the local user's entry moves the panel and fills the labels; every entry is
				// still added to the log text.
				if( score.userID == Social.localUser.id)
				{
					TweenPosition.AddTween(gameObject, transform.localPosition, transform.localPosition + new Vector3(0 , m_RankSlideLength, 0 ), 0.2f);

					RankLabel.text = score.rank.ToString() ;
					ShurikenLabel.text =  score.formattedValue.ToString();
				}
				msg += "\t" + score.userID + " " + score.formattedValue + " "+ score.date + "\n" ;
			}

			Debug.Log( msg );
		}
		else 
		{
			Debug.Log("No scores loaded");
		}
	}

	public void ShowLeaderbord()
	{
		int levelNumberID = 0;
		Debug.Log("REPORT LEADERBOARD /////////////////////////////////////////////");

		int.TryParse( StorySelection.LastLevelFinished.Split(NindashTools.LevelNameSplitters, System.StringSplitOptions.RemoveEmptyEntries)[0], out levelNumberID );

		string leaderboadName = "leaderboard_level_" + string.Format("{0:D2}", levelNumberID);

		System.Reflection.FieldInfo info = typeof(GPGSIds).GetField( leaderboadName );

		string constId = string.Empty;

		if( info != null )
		{
			constId = (string)info.GetValue(null);	
		}
		else 
		{
			Debug.Log("cant Open Leaderbord:" + leaderboadName);
			return;
		}

		SocialManager.Instance.ShowLeaderboard( constId );
	}

	void OnDestroy()
	{
	}
}
