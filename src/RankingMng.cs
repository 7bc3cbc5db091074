/*
 * Fills the ranking screen from DataMng's score lists; the static HardMode chooses the list and
 * which of the Hard/Normal buttons is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingMng : MonoBehaviour
{
    public SpriteRenderer HardImage;
    public GameObject HardBtn;
    public GameObject NormalBtn;
    public GameObject LeaderBtn;
    public Canvas Cnvs;
    public Text[] ScoreTexts;

    public static bool HardMode;

    public void Init()
    {
        HardMode = false;
        PageChange();
        gameObject.SetActive(true);
        CmnMng.processFlag = false;
    }

    public void PageChange()
    {
        // The canvas is hidden while the texts change. ScoreTexts[i] reads entry i, so the chosen
        // list needs at least ScoreTexts.Length entries.
        Cnvs.enabled = false;
        HardImage.enabled = HardMode;
        HardBtn.SetActive(!HardMode);
        NormalBtn.SetActive(HardMode);
        for (int i = 0; i < ScoreTexts.Length; i++)
        {
            if (HardMode)
            {
                ScoreTexts[i].text = DataMng.hardScore[i].ToString("N0");
            }
            else
            {
                ScoreTexts[i].text = DataMng.normalScore[i].ToString("N0");
            }
        }
        Cnvs.enabled = true;
    }
}
