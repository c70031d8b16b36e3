/*
 * Keeps one AudioSource alive for the whole game and plays background sound, sound effects and
 * dealer voice lines through it. Start keeps the object across scene loads and caches the source,
 * so every other method needs Start to have run first. CheckBgm plays or stops the source's own
 * clip depending on the active scene. The Play methods layer one-shot clips on the same source, so
 * SetVolume affects both. PlayWinnerSounds and PlayDealingCards turn game data into the matching
 * clip.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundsManager : MonoBehaviour {

	public AudioClip audio_btn;
	public AudioClip audio_chip;
	public AudioClip audio_dealing1;
	public AudioClip audio_dealing2;
	public AudioClip audio_gift;
	public AudioClip audio_won;
	public AudioClip audio_next;
	public AudioClip audio_progress;	
	public AudioClip audio_raiseMax;
	public AudioClip audio_spin;
	public AudioClip audio_tab;
	public AudioClip audio_uncover;
	public AudioClip audio_tipDealer;
	public AudioClip audio_anotherWin;
	public AudioClip audio_pairWin;
	public AudioClip audio_natural;
	public AudioClip audio_tie;
	public AudioClip audio_dealer_bp;
	public AudioClip audio_dealer_pp;
	public AudioClip audio_dealer_bWins;
	public AudioClip audio_dealer_pWins;
	public AudioClip audio_dealer_betMent;
	public AudioClip audio_dealer_dealingPlayer;
	public AudioClip audio_dealer_dealingBanker;
	public AudioClip audio_dealer_lastHand;
	public AudioClip audio_dealer_oneHandRemain;


	/// <summary>
	/// Set in Start and null until then, so a Play call made before Start throws a
	/// NullReferenceException.
	/// </summary>
	private AudioSource audio;
	
	void Start(){
		// Without this, loading another scene would destroy the object and cut off the sound that
		// is playing.
		DontDestroyOnLoad (gameObject);
		audio = GetComponent<AudioSource> ();		
	}

	public void CheckBgm(){
		// The loading scene always plays. The lobby plays only when Config.PREV_PLAYING_TABLE is
		// not "-1". Any other scene stops playback. Play on a source that is already playing
		// restarts its clip.
		if (SceneManager.GetActiveScene().name.Equals("Scene0_Loading")) {
						audio.Play();
		}else if(SceneManager.GetActiveScene().name.Equals("Scene1_Lobby")){
			if(Config.PREV_PLAYING_TABLE != "-1"){
				audio.Play();
			}
		}else{
			audio.Stop(); 
		}
	}

	/// <summary>
	/// Only full volume or silence, with no levels in between.
	/// </summary>
	public void SetVolume(bool tf){
		if (tf) {
						audio.volume = 1;
				} else {
						audio.volume = 0;
				}
	}

	/// <summary>
	/// Plays the won clip if any entry equals the current user's id, otherwise the another-win
	/// clip. An empty list plays another-win.
	/// </summary>
	public void PlayWinnerSounds(string[] winnerList){
		bool found = false;
		for (int j = 0; j < winnerList.Length; j++) {
						if (winnerList [j].Equals (Config.USER.userId)) {
								found = true;
						}			
				}
		if (found) {
			PlayAudioWon();
				} else {
					PlayAudioAnotherWin();
				}
	}

	/// <summary>
	/// P1, P2 and PT use dealing1, and B1, B2 and BT use dealing2. Any other code plays nothing.
	/// </summary>
	public void PlayDealingCards(string card){
		switch(card){
		case "P1":
			PlayAudioDealing1();
			break;
		case "P2":
			PlayAudioDealing1();
			break;
		case "PT":
			PlayAudioDealing1();
			break;
		case "B1":
			PlayAudioDealing2();
			break;
		case "B2":
			PlayAudioDealing2();
			break;
		case "BT":
			PlayAudioDealing2();
			break;
		}
	}

	/// <summary>
	/// PlayOneShot mixes the clip over whatever the source is already playing without stopping it.
	/// </summary>
	public void PlayPairWin(){
		audio.PlayOneShot (audio_pairWin);
	}

	public void PlayNatural(){
		audio.PlayOneShot (audio_natural);
	}	

	public void PlayTie(){
		audio.PlayOneShot (audio_tie);
	}

	public void PlayDealerBP(){
		audio.PlayOneShot (audio_dealer_bp);
	}

	public void PlayDealerPP(){
		audio.PlayOneShot (audio_dealer_pp);
	}

	public void PlayDealerPlayerWins(){
		audio.PlayOneShot (audio_dealer_pWins);
	}

	public void PlayDealerBankerWins(){
		audio.PlayOneShot (audio_dealer_bWins);
	}

	public void PlayDealerBetMent(){
		audio.PlayOneShot (audio_dealer_betMent);
	}
	
	public void PlayDealerDealingPlayer(){
		audio.PlayOneShot (audio_dealer_dealingPlayer);
	}
	
	public void PlayDealerDealingBanker(){
		audio.PlayOneShot (audio_dealer_dealingBanker);
	}

	public void PlayAudioBtn(){
		audio.PlayOneShot (audio_btn);
	}

	public void PlayAudioChip(){
		audio.PlayOneShot (audio_chip);
	}

	public void PlayAudioDealing1(){
		audio.PlayOneShot (audio_dealing1);
	}

	public void PlayAudioDealing2(){
		audio.PlayOneShot (audio_dealing2);
	}
	
	public void PlayAudioGift(){
		audio.PlayOneShot (audio_gift);
	}

	public void PlayAudioWon(){
		audio.PlayOneShot (audio_won);
	}

	public void PlayAudioNext(){
		audio.PlayOneShot (audio_next);
	}
	
	public void PlayAudioProgress(){
		audio.PlayOneShot (audio_progress);
	}
	
	public void PlayAudioRaiseMax(){
		// Unlike the other Play methods, this one also calls Utils.Vibrate before its clip.
		Utils.Vibrate ();
		audio.PlayOneShot (audio_raiseMax);
	}

	public void PlayAudioSpin(){
		audio.PlayOneShot (audio_spin);
	}
	
	public void PlayAudioTab(){
		audio.PlayOneShot (audio_tab);
	}
	
	public void PlayAudioUncover(){
		audio.PlayOneShot (audio_uncover);
	}

	public void PlayAudioTipDealer(){
		audio.PlayOneShot (audio_tipDealer);
	}

	public void PlayAudioAnotherWin(){
		audio.PlayOneShot (audio_anotherWin);
	}
}
