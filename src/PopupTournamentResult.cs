/*
 * Fills a reused tournament result popup from one TournamentResult. It first shows both titles and
 * hides every panel. It then shows exactly one layout: medal, loss, round-one win or final-round
 * win. A medal result hides the lose title, picks the medal sprite by tournament name and shows
 * the prize. Any other result shows a laurel for the grade, and then the lose panel when the prize
 * string is "0". Otherwise it shows one of the two win panels, chosen by isLast.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupTournamentResult : MonoBehaviour
{
    private CommonPopupScript comm;

    public UILabel labelTitleWin;
    public UILabel labelTitleLose;

    public GameObject objGroupLaurel;
    public GameObject objGroupWinRound1;
    public GameObject objGroupWinRound2;
    public GameObject objGroupLose;
    public GameObject objGroupMedal;

    public UILabel labelRound1Prize;
    public UILabel labelRound2Prize;
    public UILabel labelRound2GetRing;
    public UILabel labelRound2RemainRing;

    public UILabel labelMedalPrize;

    public UISprite spriteGrade;
    public UISprite spriteMedal;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OpenPopup(JsonClass.TournamentResult tournamentResult)
    {
        // Looked up on every call, as ClosePopup also does, so neither method depends on the other
        // having run first.
        comm = GetComponent<CommonPopupScript>();
        comm.OpenPopup();

        // A reused popup starts from both titles shown and every panel hidden.
        labelTitleWin.gameObject.SetActive(true);
        labelTitleLose.gameObject.SetActive(true);
        objGroupLaurel.SetActive(false);
        objGroupWinRound1.SetActive(false);
        objGroupWinRound2.SetActive(false);
        objGroupLose.SetActive(false);
        objGroupMedal.SetActive(false);

        // isMedal takes precedence; grade, isLast and the ring counts are then ignored.
        if (tournamentResult.isMedal)
        {
            labelTitleLose.gameObject.SetActive(false);
            objGroupMedal.SetActive(true);
            // Six names map to medal_1 through medal_6; any other name leaves the sprite that was
            // set before.
            switch(tournamentResult.medalName)
            {
                case "PUMPJACK_GOLD":
                    spriteMedal.spriteName = "medal_1";
                    break;
                case "HIGH_ROLLER":
                    spriteMedal.spriteName = "medal_2";
                    break;
                case "RAMPAGE":
                    spriteMedal.spriteName = "medal_3";
                    break;
                case "MEGA_STACK":
                    spriteMedal.spriteName = "medal_4";
                    break;
                case "SHARK":
                    spriteMedal.spriteName = "medal_5";
                    break;
                case "PUMPJACK_PRO":
                    spriteMedal.spriteName = "medal_6";
                    break;
            }
            // The prize stays a string, formatted with argument 6 behind a "$".
            labelMedalPrize.text = "$" + Utils.ConvertChipsStringToString(tournamentResult.prize, 6);
        }
        else
        {
            objGroupLaurel.SetActive(true);
            // Grades 1 to 9 pick a laurel sprite; any other grade keeps the previous one.
            switch (tournamentResult.grade)
            {
                case 1:
                    spriteGrade.spriteName = "laurel_1st";
                    break;
                case 2:
                    spriteGrade.spriteName = "laurel_2nd";
                    break;
                case 3:
                    spriteGrade.spriteName = "laurel_3rd";
                    break;
                case 4:
                    spriteGrade.spriteName = "laurel_4th";
                    break;
                case 5:
                    spriteGrade.spriteName = "laurel_5th";
                    break;
                case 6:
                    spriteGrade.spriteName = "laurel_6th";
                    break;
                case 7:
                    spriteGrade.spriteName = "laurel_7th";
                    break;
                case 8:
                    spriteGrade.spriteName = "laurel_8th";
                    break;
                case 9:
                    spriteGrade.spriteName = "laurel_9th";
                    break;
            }

            // This is an exact string match, so only the literal "0" selects the lose layout.
            if (tournamentResult.prize.Equals("0"))
            {
                labelTitleWin.gameObject.SetActive(false);
                // For a loss, the title shows medalName with spaces, so "HIGH_ROLLER" becomes
                // "HIGH ROLLER".
                labelTitleLose.text = tournamentResult.medalName.Replace("_", " ");
                objGroupLose.SetActive(true);
            }
            else
            {
                labelTitleLose.gameObject.SetActive(false);
                // isLast false shows the round-one panel with the prize only; true shows the
                // round-two panel with the prize and both ring counts.
                if (!tournamentResult.isLast)
                {
                    objGroupWinRound1.SetActive(true);
                    labelRound1Prize.text = "$" + Utils.ConvertChipsStringToString(tournamentResult.prize, 6);
                }
                else
                {
                    objGroupWinRound2.SetActive(true);
                    labelRound2Prize.text = "$" + Utils.ConvertChipsStringToString(tournamentResult.prize, 6);
                    // No space is inserted, so 3 rings reads "3RING(S)".
                    labelRound2GetRing.text = tournamentResult.getRings + "RING(S)";
                    labelRound2RemainRing.text = tournamentResult.remainRings + "RING(S) TO MEDAL";
                }
            }
        }
    }

    public void ClosePopup()
    {
        // Fetched here too, so closing works even on an instance that was never opened through
        // OpenPopup.
        comm = GetComponent<CommonPopupScript>();
        comm.ClosePopup();
    }
}
