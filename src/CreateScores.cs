/*
 * Connects a scene's score screen to GameSparks. It shows connection and login status in text
 * fields, rebuilds a list of up to 50 HIGHSCORE_LB entries, and posts kill counts and achievement
 * events. Start registers the component in GameGlobals, takes the GameController from the level
 * session and subscribes to GameSparks availability. Every public method checks gc first, so Start
 * must have run. A successful UserLogin sets myPlayer, which the achievement methods compare with
 * each entry's UserId. Every request is asynchronous, and its callback does the UI and reward
 * work.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class createScores : MonoBehaviour {
	
	public GameObject board;
	public GameObject entryPrefab;
	/// <summary>
	/// Rows made for the current list. Both leaderboard methods destroy and clear them before a new
	/// request, so a refresh doesn't stack rows from the last one.
	/// </summary>
	public List<GameObject> entries = new List<GameObject>();


	public int myScore;
	public Text userNameField;
	public Text connectionInfoField;
	public InputField userNameInput;
	public InputField passwordInput;
	/// <summary>
	/// Board names passed to Identify. Every completed login callback appends HIGHSCORE_LB, so
	/// repeated logins add duplicates.
	/// </summary>
	public List<string> myLeaderBoard = new List<string>();
	public Text myText;
	public string myString;
	public GameController gc;
	[Header("Achievements")]
	public Image achievmentIcon;
	public Sprite firstBloodSprite;
	public Sprite rookieEngineerSprite;
	public GameObject achievementPanel;

	public Animator achievementAnimator;
	
	/// <summary>
	/// User id from the last successful authentication or registration. Before that no entry's
	/// UserId matches it, so the achievement methods only log.
	/// </summary>
	public string myPlayer;

	void Start () {

		GameGlobals.ScoreManager = this;
		// The icon comes from the panel's own Image, replacing whatever was set in the Inspector.
		achievmentIcon = achievementPanel.GetComponent<Image>();
		gc = GameGlobals.levelSession.GameController;
		myText.text = myString;
		// Each time availability changes, OnGameSparksConnected rewrites connectionInfoField with
		// the new state.
		GS.GameSparksAvailable += OnGameSparksConnected;
	}
		
	private void OnGameSparksConnected(bool _isConnected) {
	
	if(_isConnected) {
		connectionInfoField.text = "GameSparks Connected...";
		Debug.Log("Connected");
	} else {
		connectionInfoField.text = "GameSparks Not Connected...";
		Debug.Log("Disconnected");
	}
}
		
	public void GetLeaderboard() {
		// gc is set only in Start, so null here means Start has not run, and the method logs and
		// does nothing.
		if (gc == null) {
            Debug.LogError("Start() hasn't been allowed to be called! Makes sure this GameObject is active.");
        }
        else {
		for(int i=0; i<entries.Count;i++)
		{
			Destroy(entries[i]);
		}
		entries.Clear();
		// Rows are built in the callback once the response arrives, in the order the response
		// lists the entries.
		new LeaderboardDataRequest_HIGHSCORE_LB().SetEntryCount(50)
    .Send((response) => {
	// The kill count is compared against every returned entry, not only the player's own. At most
	// one Highscores event is sent per response, for the first entry with fewer kills.
	bool scoreSent = false;
	foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data) {
		if(!scoreSent && entry.GetNumberValue("Kills") < gc.killCount){
			scoreSent = true;

			new LogEventRequest().SetEventKey("Highscores").SetEventAttribute("Kills", gc.killCount).Send((responseA) => {
      		if (!responseA.HasErrors) {
				Debug.Log("Player Saved To GameSparks...");
			} else {
				Debug.Log(responseA.Errors);
				Debug.Log("Error Saving Player Data...");
			}
			});
		}
		else{
			// Logged for every entry after the first send, and for every entry whose Kills is at
			// or above the count.
			Debug.Log("no new high score");
		}
		// A row is made for every entry whether or not a score was sent, filled from its Kills,
		// firstBlood and bounty values.
		GameObject curEntry = Instantiate(entryPrefab);
		curEntry.transform.SetParent(board.transform);
		curEntry.GetComponent<leaderboardAccess>().usernameString = entry.UserName.ToString();
    	curEntry.GetComponent<leaderboardAccess>().scoreString = entry.GetNumberValue("Kills").ToString();
		curEntry.GetComponent<leaderboardAccess>().deathString =  entry.GetNumberValue("firstBlood").ToString();
		curEntry.GetComponent<leaderboardAccess>().creditString = entry.GetNumberValue("bounty").ToString();
		entries.Add(curEntry);
	}

});
	}
	}
	
	/// <summary>
	/// Rebuilds the same list as GetLeaderboard but posts no score event.
	/// </summary>
	public void ShowLeaderboard() {
		if (gc == null) {
            Debug.LogError("Start() hasn't been allowed to be called! Makes sure this GameObject is active.");
        }
        else {
		for(int i=0; i<entries.Count;i++)
		{
			Destroy(entries[i]);
		}
		entries.Clear();
		new LeaderboardDataRequest_HIGHSCORE_LB().SetEntryCount(50)
      .Send((response) => {
		foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data)
		{
			GameObject curEntry = Instantiate(entryPrefab);
			curEntry.transform.SetParent(board.transform);
			curEntry.GetComponent<leaderboardAccess>().usernameString = entry.UserName.ToString();
    		curEntry.GetComponent<leaderboardAccess>().scoreString = entry.GetNumberValue("Kills").ToString();
			curEntry.GetComponent<leaderboardAccess>().deathString =  entry.GetNumberValue("firstBlood").ToString();
			curEntry.GetComponent<leaderboardAccess>().creditString = entry.GetNumberValue("bounty").ToString();
			entries.Add(curEntry);
		}
      });
	}
	}
	public void UserLogin() {
		if (gc == null) {
            Debug.LogError("Start() hasn't been allowed to be called! Makes sure this GameObject is active.");
        }
        else {
		Debug.Log("Attempting User Login...");
		Debug.Log("User Name:"+ userNameInput.text);
		Debug.Log("Password: <hidden>");
        // On success the user id and display name are stored. On failure a registration is tried,
        // using the typed name as both user and display name.
        new AuthenticationRequest()
            .SetUserName(userNameInput.text)
            .SetPassword(passwordInput.text)
            .Send((auth_response) => {
				if (!auth_response.HasErrors) {
					myPlayer = auth_response.UserId;
					Debug.Log(myPlayer);
					connectionInfoField.text = "GameSparks Authenticated...";
					userNameField.text = auth_response.DisplayName;
					
					
				} else {
				Debug.LogWarning(auth_response.Errors.JSON);
				
				
				if ( auth_response.Errors.GetString("DETAILS") == "UNRECOGNISED") {

				Debug.Log("if string is unknown: ditch authentication and head to registration");

				new RegistrationRequest()
				.SetDisplayName(userNameInput.text)
				.SetUserName(userNameInput.text)
				.SetPassword(passwordInput.text)
					.Send((reg_response) => {
					if (!reg_response.HasErrors) {
						myPlayer = reg_response.UserId;
						connectionInfoField.text = "GameSparks Authenticated...";
						userNameField.text = reg_response.DisplayName;
					} else {
						Debug.LogWarning(reg_response.Errors.JSON);
					}

				});
				}
				}
				// Runs after the authentication response whatever its outcome, and before any
				// registration reply, so Identify can go out while myPlayer is still unset.
				myLeaderBoard.Add("HIGHSCORE_LB");
				Identify();
			});
		}
	}

	public void Identify() {
		if (gc == null) {
            Debug.LogError("Start() hasn't been allowed to be called! Makes sure this GameObject is active.");
        }
        else {
		// Only errors are acted on; the returned entries are not read.
		new GetLeaderboardEntriesRequest()
			.SetPlayer(myPlayer)
			.SetLeaderboards(myLeaderBoard)
				.Send((response) => {
				if (response.HasErrors) {
					Debug.Log("Error Authenticating Player...");
					
			}
				
		});
	}
	}

	public void SetFirstBlood(){
		if (gc == null) {
            Debug.LogError("Start() hasn't been allowed to be called! Makes sure this GameObject is active.");
        }
        else {
		new LeaderboardDataRequest_HIGHSCORE_LB().SetEntryCount(50)
	.Send((response) => {
		foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data) {
			// Only the player's own entry with firstBlood under 1 triggers the slide-in and a grant of 25/25.
			if(entry.UserId == myPlayer && entry.GetNumberValue("firstBlood") < 1){

				if(achievmentIcon != null){
					achievmentIcon.sprite = firstBloodSprite;
				}
				
				achievementAnimator.SetTrigger("SlideIn");
				// The 25/25 grant happens before the FirstBlood event is confirmed, so it is given
				// even if that event fails.
				gc.CollectBounty(25,25, true);
				new LogEventRequest().SetEventKey("FirstBlood").SetEventAttribute("firstBlood", 1).Send((responseA) => {
				if (!responseA.HasErrors) {
				Debug.Log("Achievement Successful");
				} else {
					Debug.Log("Failed");
					}
				});
			}
			else{
				Debug.Log("Already achieved");
			}
		}
		});
	}
}

	public void SetRookieEngineer(){
		if (gc == null) {
            Debug.LogError("Start() hasn't been allowed to be called! Makes sure this GameObject is active.");
        }
        else {
		new LeaderboardDataRequest_HIGHSCORE_LB().SetEntryCount(50)
	.Send((response) => {
		foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data) {
			// Same pattern as SetFirstBlood, using the rookieEngineer value and a 500/500 grant.
			if(entry.UserId == myPlayer && entry.GetNumberValue("rookieEngineer") < 1){

				achievmentIcon.sprite = rookieEngineerSprite;
				achievementAnimator.SetTrigger("SlideIn");
				gc.CollectBounty(500,500, true);
				new LogEventRequest().SetEventKey("RookieEngineer").SetEventAttribute("rookieEngineer", 1).Send((responseA) => {
				if (!responseA.HasErrors) {
				Debug.Log("Achievement Successful");
				} else {
					Debug.Log("Failed");
					}
				});
			}
			else{
				Debug.Log("Already achieved");
			}
		}
		});
	}
}

	public void SetBuildTwentyFive(){
		if (gc == null) {
            Debug.LogError("Start() hasn't been allowed to be called! Makes sure this GameObject is active.");
        }
        else {
		Debug.Log("my 25");
		new LeaderboardDataRequest_HIGHSCORE_LB().SetEntryCount(50)
	.Send((response) => {
		foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data) {
			// Sends a BuildTwentyFive event with value 1 while the stored count is under 30. The
			// reward check below reads the same earlier snapshot, not a fresh value. Example: a
			// stored 25 gives one 400/400 grant once the event succeeds; a stored 24 gives none.
			if(entry.UserId == myPlayer && entry.GetNumberValue("buildTwentyFive") < 30){
				new LogEventRequest().SetEventKey("BuildTwentyFive").SetEventAttribute("buildTwentyFive", 1).Send((responseA) => {
				if (!responseA.HasErrors) {
				Debug.Log("Achievement Successful");
					if(entry.GetNumberValue("buildTwentyFive") == 25){
						Debug.Log("Reached end!!!");
						achievmentIcon.sprite = rookieEngineerSprite;
						achievementAnimator.SetTrigger("SlideIn");
						gc.CollectBounty(400,400, true);
					}
				} else {
					Debug.Log("Failed");
					}
				});
			}
			else 
			Debug.Log("nope");
		}
		});
	}
}

	public void SetBounty(){
		if (gc == null) {
            Debug.LogError("Start() hasn't been allowed to be called! Makes sure this GameObject is active.");
        }
        else {
		Debug.Log("my Bounty");
		new LeaderboardDataRequest_HIGHSCORE_LB().SetEntryCount(50)
	.Send((response) => {
		foreach (LeaderboardDataResponse._LeaderboardData entry in response.Data) {
			// Sends gc.myEnergy as the bounty value when the player's own entry is at or under 305. The reward
			// fires only when the stored value was exactly 300 before the send.
			if(entry.UserId == myPlayer && entry.GetNumberValue("bounty") <= 305){
				new LogEventRequest().SetEventKey("Bounty").SetEventAttribute("bounty", gc.myEnergy).Send((responseA) => {
				if (!responseA.HasErrors) {
					if(entry.GetNumberValue("bounty") == 300){
						Debug.Log("Achievement Successful");
						Debug.Log("Reached end!!!");
						achievmentIcon.sprite = rookieEngineerSprite;
						achievementAnimator.SetTrigger("SlideIn");
						// Example: a stored bounty of 300 sends the event and grants 35/35 on
						// success; a stored 290 sends it but grants nothing.
						gc.CollectBounty(35,35, true);
					}
				} else {
					Debug.Log("Failed");
					}
				});
			}
			else 
			Debug.Log("nope");
		}
		});
	}
}
}
