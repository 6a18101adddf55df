/*
 * Plays back queued fight results as a timed text log and draws the player, summoned pet and
 * monster stats from it. ShowFightMessage takes one message list from fightListQueque, shows one
 * entry per second and copies life and mana into shared fields, then resets them and starts the
 * next fight unless isFightEnd is set. ContinueFight asks the server to fight a random monster
 * from GameSettings.monsterList. Update, throttled by NextSendTickCount, turns the shared fields
 * into labels, sliders and buff icons, and with OnApplicationFocus resumes fighting after a
 * reconnect.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Components.Entities;
using Components.Enumerations;

public partial class GameMainControl : MonoBehaviour {
    
    /// <summary>
    /// Coroutine for one fight. totalFightSeconds drops by the entry count plus two, so a list of 3
    /// entries subtracts 5.
    /// </summary>
    private IEnumerator ShowFightMessage() {
        isGetPetHP = false; //获取宠物血量状态重置
        // A null list ends the coroutine before any state or text changes.
        var fmList = fightListQueque.Dequeue();
        if (fmList == null)
            yield break;

        totalFightSeconds -= (fmList.Count + 2); //本场战斗减去一场秒数
        lblMessage.text = string.Empty;
        var i = 0;
        messageLength = 0;
        foreach (var fm in fmList) {
            // The log is cleared before appending once it passes 1000 characters, so it can exceed
            // that by one message.
            if (lblMessage.text.Length > 1000) {
                lblMessage.text = string.Empty;
            }
            var stMessage = new System.Text.StringBuilder(lblMessage.text);
            stMessage.Append(fm.Message).Append('\n');
            lblMessage.text = stMessage.ToString();
            // Entries with this skill name add their experience; a level-up sets humExpValue to 0,
            // dropping the experience from that entry too.
            if (fm.SkillName == "打败了") {
                humExpValue += fm.Exp;
                if (fm.IsLevelUp)
                    humExpValue = 0;
            }
            // The first entry seeds the fight: its defender values become the monster's full HP
            // and MP, and its attacker values become the player's maxima.
            if (i == 0) {
                MonsterHp = fm.DefenserLife;
                MonsterMp = fm.DefenserMp;
                MonsterMaxMp = fm.DefenserMp;
                monsterName = fm.DefenserName;
                humMaxHp = fm.AttackerLife;
                humMaxMp = fm.AttackerMp;
            }

            // The attacker must match the character name exactly, while the defender check below
            // only needs the name to contain it. Names containing "召唤" count as the pet, and any
            // other name as the monster.
            if (fm.AttackerName == GameSettings.humData.sChrName) {
                humLife = fm.AttackerLife;
                HumMp = fm.AttackerMp;
            } else if (fm.AttackerName.Contains("召唤")) {
                lblPetName.text = fm.AttackerName;
                // isGetPetHP keeps the pet's maximum at the life from its first attack in this
                // fight; it is cleared again when the next fight starts.
                if (!isGetPetHP) {
                    PetHp = fm.AttackerLife;
                    isGetPetHP = true;
                }
                PetLife = fm.AttackerLife;
                PetMp = fm.AttackerMp;
            } else {
                MonsterLife = fm.AttackerLife;
                MonsterMp = fm.AttackerMp;
            }

            if (fm.DefenserName.Contains(GameSettings.humData.sChrName)) {
                humLife = fm.DefenserLife;
                HumMp = fm.DefenserMp;
            } else if (fm.DefenserName.Contains("召唤")) {
                PetLife = fm.DefenserLife;
                PetMp = fm.DefenserMp;
            } else {
                MonsterLife = fm.DefenserLife;
                MonsterMp = fm.DefenserMp;
            }
            i++;
            fightMessageSB.value = 0;
            yield return new WaitForSeconds(1);
        }
        yield return new WaitForSeconds(1);
        StopCoroutine(ShowFightMessage());
        // The reset fields make Update show an empty monster. The searching text is also the
        // marker that Update and OnApplicationFocus check before resuming after a reconnect.
        if (!isFightEnd) {
            FreshHumData();
            lblMessage.text = "开始搜索新的怪物......";
            monsterName = string.Empty;
            lblSystemMessage.text = string.Empty;
            humMaxHp = 0;
            humMaxMp = 0;
            MonsterHp = 0;
            MonsterLife = 0;
            MonsterMp = 0;
            PetLife = 0;
            lblPetName.text = string.Empty;
            lblPetLife.text = string.Empty;
            fmList = null;
            fightMessageSB.value = 0;
        }
        // After two more seconds the loop continues in the tower or in normal fighting, unless the
        // fight was ended meanwhile.
        yield return new WaitForSeconds(2);
        if (!isFightEnd) {
            if (!isInTower) {
                ContinueFight();
            } else {
                ContinueTower();
            }
        }
    }

    /// <summary>
    /// Sends the colour settings for the current character to the server as item clear settings;
    /// nothing is done locally.
    /// </summary>
    private void AutoSellItem(string colors) {
        var itclear = new ItemClearSettings();
        itclear.sChrName = GameSettings.sCharName;
        itclear.Settings = colors;
        Game.SendMessage(Operations.SaveItemClearSettings(itclear));

    }

    /// <summary>
    /// With no character data it only refreshes that data and returns. With no fights left it hides
    /// both fight buttons. With an empty monster list nothing is sent.
    /// </summary>
    private void ContinueFight() {
        if (GameSettings.humData == null) {
            FreshHumData(); return;
        }
        if (GameSettings.humData.TotalFightCount <= 0) {
            lblSystemMessage.text = "今天战斗次数已经用完！";
            btnStartFight.SetActive(false);
            btnEndFight.SetActive(false);
            return;
        }
        if (GameSettings.monsterList.Count >= 1) {
            var fm = new HumFightMonster();
            fm.HumName = GameSettings.sCharName;
            var random = new System.Random((int)DateTime.Now.Ticks);
            // Picks an index from 0 to Count - 1, so with 4 monsters any of 0 to 3 can be chosen.
            var index = random.Next(0, GameSettings.monsterList.Count);
            fm.MonsterName = GameSettings.monsterList[index].MonsterName;
            Game.SendMessage(Operations.FightWithMonster(fm));
            fightMessageSB.value = 1;
        }


    }


    void Update() {
        // The body runs at most once per SendIntervalMs; the next due time is set at the end of
        // each run.
        if (Environment.TickCount > NextSendTickCount) {
            EventDispatcher.Instance().OnTick();
            if (lblMessage != null && Game.hasReConnected && lblMessage.text == "开始搜索新的怪物......" && Game.isConnected) {
                lblSystemMessage.text = "离线重连";
                ContinueFight();
                Game.hasReConnected = false;
            }
            if (GameSettings.humData != null) {
                if (lblHumLife != null) {
                    lblHumLife.text = humLife + "/" + humMaxHp;
                    lblHumMp.text = HumMp + "/" + humMaxMp;
                    SliderhumHp.value = 100 * (humLife / humMaxHp);
                    SliderHumMp.value = 100 * (HumMp / humMaxMp);

                    // Each buff icon stays visible while its expiry time is still in the future.
                    imgDC.enabled = GameSettings.humData.DCTime > DateTime.Now;
                    imgMC.enabled = GameSettings.humData.MCTime > DateTime.Now;
                    imgSC.enabled = GameSettings.humData.SCTime > DateTime.Now;
                    imgHP.enabled = GameSettings.humData.HPTime > DateTime.Now;
                    imgMP.enabled = GameSettings.humData.MPTime > DateTime.Now;

                    DateTime dtTime;
                    // TotalFightCount is shown as remaining seconds, and negative values show as
                    // 0.
                    int fightSeconds = (int)GameSettings.humData.TotalFightCount;
                    if (fightSeconds < 0)
                        fightSeconds = 0;
                    lblTotalFightSeconds.text = "剩余战斗秒数:" + fightSeconds + "秒";

                    // Each active buff adds its remaining whole minutes, so an expiry 90.5 minutes
                    // away shows as 90.
                    var strFightInfo = "剩余战斗秒数:" + fightSeconds + "秒，";
                    if (GameSettings.humData.DCTime >= DateTime.Now)
                        strFightInfo += "攻击力增效还剩" + (int)(GameSettings.humData.DCTime - DateTime.Now).TotalMinutes + "分钟,";
                    if (GameSettings.humData.MCTime >= DateTime.Now)
                        strFightInfo += "魔力增效还剩" + (int)(GameSettings.humData.MCTime - DateTime.Now).TotalMinutes + "分钟,";
                    if (GameSettings.humData.HPTime >= DateTime.Now)
                        strFightInfo += "体力增效还剩" + (int)(GameSettings.humData.HPTime - DateTime.Now).TotalMinutes + "分钟,";
                    if (GameSettings.humData.SCTime >= DateTime.Now)
                        strFightInfo += "道术增效还剩" + (int)(GameSettings.humData.SCTime - DateTime.Now).TotalMinutes + "分钟,";
                    if (GameSettings.humData.MPTime >= DateTime.Now)
                        strFightInfo += "魔法增效还剩" + (int)(GameSettings.humData.MPTime - DateTime.Now).TotalMinutes + "分钟,";
                    if (GameSettings.humData.MACTime >= DateTime.Now)
                        strFightInfo += "魔防增效还剩" + (int)(GameSettings.humData.MACTime - DateTime.Now).TotalMinutes + "分钟,";
                    if (GameSettings.humData.ACTime >= DateTime.Now)
                        strFightInfo += "物防增效还剩" + (int)(GameSettings.humData.ACTime - DateTime.Now).TotalMinutes + "分钟,";

                    // nExpTime is a string. If it does not parse as a date, the double icon is
                    // hidden and no text is added.
                    if (DateTime.TryParse(GameSettings.humData.nExpTime, out dtTime)) {
                        imgDouble.enabled = dtTime > DateTime.Now;
                        if (dtTime > DateTime.Now)
                            strFightInfo += "双倍还剩" + (int)(dtTime - DateTime.Now).TotalMinutes + "分钟";

                    } else
                        imgDouble.enabled = false;
                    lblTotalFightSeconds.text = strFightInfo;


                    // Only the Taos job shows the pet bar; for other jobs the slider is flattened
                    // by a zero Y scale.
                    if (GameSettings.humData.btJob == (int)JobTypeEnums.Taos) {
                        lblPetLife.text = PetLife + "/" + PetHp;
                        SliderPetHp.value = 100 * (PetLife / PetHp);
                    } else {
                        SliderPetHp.transform.localScale = new Vector3(1, 0, 1);
                    }
                }
                if (lblMonsterLife != null) {
                    lblMonsterName.text = monsterName;
                    lblMonsterLife.text = MonsterLife + "/" + MonsterHp;
                    SlidermonsterHp.value = 100 * (MonsterLife / MonsterHp);
                    // A monster whose first entry had zero mana gets no mana bar, so MonsterMaxMp
                    // is never used as a divisor.
                    if (MonsterMaxMp != 0) {
                        lblMonsterMp.text = MonsterMp + "/" + MonsterMaxMp;
                        SliderMonsterMp.enabled = true;
                        SliderMonsterMp.value = 100 * (MonsterMp / MonsterMaxMp);
                    } else {
                        SliderMonsterMp.enabled = false;
                    }

                    //玩家经验值
                    lblExp.text = GameSettings.humData.ablility.Exp + "/" + GameSettings.humData.ablility.MaxExp;
                    // The float cast keeps the fraction: Exp 30 and MaxExp 120 give 25.
                    SliderhumExp.value = 100 * ((float)GameSettings.humData.ablility.Exp / GameSettings.humData.ablility.MaxExp);
                }
            }
            NextSendTickCount = Environment.TickCount + SendIntervalMs;
        }

    }

    /// <summary>
    /// Disconnects the peer on quit, but only when Game.instance exists.
    /// </summary>
    void OnApplicationQuit() {
        if (Game.instance != null)
            Game.peer.Disconnect();
    }

    void OnApplicationFocus() {
        if (lblMessage == null)
            return;
        // Uses the same resume check as Update. Clearing hasReConnected makes it resume only once
        // per reconnect.
        if (Game.hasReConnected && Game.isConnected && lblMessage.text == "开始搜索新的怪物......") {
            lblSystemMessage.text = "离线重连";
            ContinueFight();
            Game.hasReConnected = false;
        }
    }
}
