/*
 * Handles contact between the player's catcher objects and falling items. Each item is handled
 * once: its triggerFlag is cleared after the first contact made while the game is started and no
 * spark is running. Touching an NgItem starts SparkControl, which costs a life and blocks further
 * contacts for as long as the spark sound plays. Other items are scored only when this object is
 * named "Bascket".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MofuMng : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D c) {
        // Expects every collider that enters to carry DropItemMng.
        if(c.GetComponent<DropItemMng>().triggerFlag) {
            // もふ行動中以外の接触
            if(GmMng.sparkFlag == false && GmMng.startFlag == true) {
                // NGアイテムとの接触
                if(c.name.IndexOf("NgItem") != -1) {
                    StartCoroutine("SparkControl");
                    c.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                }
                // 以下、Dropアイテムとの接触
                if(c.name.IndexOf("NgItem") == -1) {
                    // Don'tDrop以外の食べ物はスペシャルで無視
                    if(name == "Bascket") {
                        gameObject.GetComponent<AudioSource>().Play();       // 餌拾い音
                        // The name checks run in order, so any name containing "Item" is scored as
                        // a plain item before the Life and Present checks.
                        if(c.name.IndexOf("Item") != -1) {
                            GmMng.score = GmMng.score + c.GetComponent<DropItemMng>().score;
                        }
                        // もふライフ
                        else if(c.name.IndexOf("Life") != -1) {
                            // At the life cap of 3, the item's score is added instead of a life.
                            if(GmMng.life == 3) {
                                GmMng.score = GmMng.score + c.GetComponent<DropItemMng>().score;
                            }
                            else {
                                GmMng.life++;
                                UiMng.mng.gmMng.LifeControl();
                            }
                        }
                        // もふプレゼント
                        else if(c.name.IndexOf("Present") != -1) {
                            GmMng.presentFlag = true;
                            UiMng.mng.gmMng.PresentImage.color = new Color32(255, 255, 255, 255);
                            // A present always raises presentFlag, but it adds score only once
                            // both the room count and the album count have reached their full set
                            // lengths.
                            if(DataMng.userData["RoomCnt"] >= DataMng.mng.RoomListItems.Length && 
                                DataMng.userData["AlbumCnt"] >= DataMng.mng.AlbumPhotos.Length) {
                                GmMng.score = GmMng.score + c.GetComponent<DropItemMng>().score;
                            }
                        }
                        UiMng.mng.gmMng.ScoreText.text = GmMng.score.ToString();

                        // 餌消去
                        c.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                    }
                }
                // Cleared even when this object is not the basket, so the item cannot trigger
                // again.
                c.GetComponent<DropItemMng>().triggerFlag = false;
            }
        }
    }

    // もふ行動制御
    IEnumerator SparkControl() {
        UiMng.mng.gmMng.MofuSpark.SetActive(true);                                                        // もふ不機嫌
        GmMng.sparkFlag = true;
        GmMng.life--;
        UiMng.mng.gmMng.LifeControl();
        // The spark lasts as long as the spark object's audio clip, and sparkFlag blocks new
        // contacts until it ends.
        yield return new WaitForSeconds(UiMng.mng.gmMng.MofuSpark.GetComponent<AudioSource>().clip.length);  // 不機嫌終了
        UiMng.mng.gmMng.MofuSpark.SetActive(false);
        GmMng.sparkFlag = false;
    }
}
