/*
 * Plays the title sequence. Init slides the logo in after 1 s and then calls ShowMenus, which
 * starts the glitter flip and a pulsing start button. StartBtnCtr, called on the start tap, stops
 * those loops, settles the button and scales Mofu. HideTopScene then pops in the items, opens the
 * start screen, fades this scene and deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TopMng : MonoBehaviour
{
    public GameObject Background;
    public GameObject Glitter;
    public GameObject Logo;
    public GameObject Mofu;
    public GameObject ItemsObj;
    public GameObject[] Items;
    public GameObject StartButton;
    public GameObject Menus;

    public void Init()
    {
        // iTween calls the method named by oncomplete on oncompletetarget when the tween ends;
        // that is how ShowMenus is reached.
        iTween.MoveTo(Logo, iTween.Hash(
            "y", 3.82,
            "time", 1,
            "delay", 1,
            "oncompletetarget", gameObject,
            "oncomplete", "ShowMenus",
            "easeType", iTween.EaseType.easeOutBack
        ));
    }

    IEnumerator ShowMenus()
    {
        StartCoroutine("GlitterControl");
        yield return new WaitForSeconds(0.2f);
        StartButton.SetActive(true);
        Menus.SetActive(true);
        iTween.ScaleTo(StartButton, iTween.Hash(
            "x", 1.1,
            "y", 1.1,
            "time", 1,
            "loopType", iTween.LoopType.pingPong,
            "easeType", iTween.EaseType.linear
        ));
    }

    /// <summary>
    /// Mirrors Glitter on x every 0.8 s, a 1.6 s cycle, until StartBtnCtr stops it.
    /// </summary>
    IEnumerator GlitterControl()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.8f);
            Glitter.transform.localScale = new Vector3(-1, 1, 1);
            yield return new WaitForSeconds(0.8f);
            Glitter.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void StartBtnCtr()
    {
        // Removing the iTween component ends the ping-pong pulse before new tweens are added to
        // the same button.
        Destroy(StartButton.GetComponent<iTween>());
        StopCoroutine("GlitterControl");
        Menus.SetActive(false);
        iTween.ScaleTo(StartButton, iTween.Hash(
            "x", 1,
            "y", 1,
            "time", 1,
            "easeType", iTween.EaseType.linear
        ));
        iTween.MoveTo(StartButton, iTween.Hash(
            "y", -1.34,
            "time", 1,
            "easeType", iTween.EaseType.linear
        ));
        iTween.ScaleTo(Mofu, iTween.Hash(
            "y", 1,
            "time", 1,
            "delay", 1,
            "oncompletetarget", gameObject,
            "oncomplete", "HideTopScene",
            "easeType", iTween.EaseType.linear
        ));
        // Puts Glitter back unmirrored, because the loop may have stopped between flips.
        Glitter.transform.localScale = new Vector3(1, 1, 1);
    }

    IEnumerator HideTopScene()
    {
        // Items appear 0.125 s apart, so eight items take 1 s.
        for (int i = 0; i < Items.Length; i++)
        {
            yield return new WaitForSeconds(0.125f);
            Items[i].SetActive(true);
        }
        UiMng.mng.MofuVoice.Play();
        yield return new WaitForSeconds(0.4f);
        UiMng.mng.startMng.Init();
        // With includechildren false only Background fades; ItemsObj is faded without that option.
        iTween.ColorTo(Background, iTween.Hash(
            "a", 0,
            "time", 1,
            "includechildren", false,
            "easeType", iTween.EaseType.linear
        ));
        iTween.ColorTo(ItemsObj, iTween.Hash(
            "a", 0,
            "time", 1,
            "easeType", iTween.EaseType.linear
        ));
        // Waits out the 1 s fades, clears processFlag and deactivates this object, which also ends
        // its coroutines.
        yield return new WaitForSeconds(1);
        CmnMng.processFlag = false;
        gameObject.SetActive(false);
    }
}
