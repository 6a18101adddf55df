// A stand-in for the game server "M2PhotonServer", not rebuilt: maps, fights, the tower, mining and offline fighting.
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Entities;
using Components.Enumerations;

namespace M2PhotonServer
{
    public partial class World
    {
        private const int MaxRounds = 60;

        /// <summary>One side of a fight, with the figures it fights with.</summary>
        private class Fighter
        {
            public string Name;
            public int Life;
            public int Mp;
            public int MinAttack;
            public int MaxAttack;
            public int MinDefence;
            public int MaxDefence;
            public Magic Skill;
        }

        public List<MonsterInMap> GetMonsterInMap(MonsterInMap request)
        {
            return MonsterInMaps.Where(m => m.MapCode == request.MapCode).ToList();
        }

        public List<FightMessage> FightWithMonster(HumFightMonster request)
        {
            HumData hum = FindHum(request.HumName);
            Monster monster = Monsters.FirstOrDefault(m => m.Name == request.MonsterName);
            if (hum == null || monster == null || hum.TotalFightCount <= 0)
            {
                return new List<FightMessage>();
            }
            Fighter hero = HumFighter(hum);
            Fighter enemy = MonsterFighter(monster);
            List<FightMessage> lines = Fight(hero, enemy);
            Items drop = null;
            if (enemy.Life == 0 && Random.Next(100) < 30)
            {
                List<Items> loot = Items.Where(k => k.StdMode != 3 && k.NeedLevel <= monster.Lvl + 5).ToList();
                drop = loot[Random.Next(loot.Count)];
            }
            return Finish(hum, hero, enemy, lines, monster.Exp, monster.Lvl * 20, drop);
        }

        /// <summary>The arena: 10 fights a day; a win adds 10 to nPKPoint.</summary>
        public List<FightMessage> FightWithHum(HumFightHum request)
        {
            HumData hum = FindHum(request.HumName);
            HumData other = FindHum(request.OtherHumName);
            if (hum == null || other == null || hum == other || hum.JjcFightCount >= 10 || hum.TotalFightCount <= 0)
            {
                return new List<FightMessage>();
            }
            hum.JjcFightCount++;
            Fighter hero = HumFighter(hum);
            Fighter enemy = HumFighter(other);
            List<FightMessage> lines = Fight(hero, enemy);
            if (enemy.Life == 0)
            {
                hum.nPKPoint += 10;
            }
            return Finish(hum, hero, enemy, lines, other.ablility.Level * 10, 0, null);
        }

        /// <summary>The tower: floor Id's monster, past the top the top floor's grown by the floors climbed;
        /// a lost fight takes one of TowerFightCount, so the climb ends.</summary>
        public List<FightMessage> EnterTower(Tower request)
        {
            HumData hum = FindHum(request.HumName);
            Tower floor = Towers.FirstOrDefault(t => t.Id == request.Id) ?? Towers.Last();
            Monster monster = floor == null ? null : Monsters.FirstOrDefault(m => m.Name == floor.MonsterName);
            if (hum == null || monster == null || hum.TowerFightCount <= 0)
            {
                return new List<FightMessage>();
            }
            Fighter hero = HumFighter(hum);
            Fighter enemy = MonsterFighter(monster);
            int growth = Math.Max(1, request.Id - floor.Id + 1);
            enemy.Life *= growth;
            enemy.MinAttack *= growth;
            enemy.MaxAttack *= growth;
            List<FightMessage> lines = Fight(hero, enemy);
            if (enemy.Life == 0)
            {
                hum.nGameDiamond += floor.Diamond;
            }
            else
            {
                hum.TowerFightCount -= 1;
            }
            return Finish(hum, hero, enemy, lines, floor.Exp, floor.Gold, null);
        }

        private Fighter HumFighter(HumData hum)
        {
            Refresh(hum);
            Ability a = hum.ablility;
            Fighter fighter = new Fighter { Name = hum.sChrName, Life = Life(hum), Mp = Mana(hum), MinDefence = a.AC, MaxDefence = a.MaxAc };
            fighter.MinAttack = hum.btJob == (int)JobTypeEnums.Wizard ? a.MC : hum.btJob == (int)JobTypeEnums.Taos ? a.SC : a.DC;
            fighter.MaxAttack = hum.btJob == (int)JobTypeEnums.Wizard ? a.MaxMc : hum.btJob == (int)JobTypeEnums.Taos ? a.MaxSc : a.MaxDc;
            fighter.Skill = HumMagics.Where(m => m.HumIdx == hum.nIdx && m.IsInUse == 1).Select(m => m.MagicInfo).FirstOrDefault();
            return fighter;
        }

        private static Fighter MonsterFighter(Monster monster)
        {
            return new Fighter
            {
                Name = monster.Name,
                Life = monster.HP,
                Mp = monster.MP,
                MinAttack = monster.DC,
                MaxAttack = monster.DCMAX,
                MinDefence = monster.AC,
                MaxDefence = monster.AC
            };
        }

        /// <summary>The rounds: a first line with both sides' full life, then each side's hits until one falls.</summary>
        private List<FightMessage> Fight(Fighter hero, Fighter enemy)
        {
            List<FightMessage> lines = new List<FightMessage>();
            lines.Add(Line(hero, enemy, 0, 0, null, hero.Name + " 遇到了 " + enemy.Name));
            for (int round = 1; round <= MaxRounds && hero.Life > 0 && enemy.Life > 0; round++)
            {
                lines.Add(Hit(hero, enemy, round));
                if (enemy.Life > 0)
                {
                    lines.Add(Hit(enemy, hero, round));
                }
            }
            return lines;
        }

        private FightMessage Hit(Fighter attacker, Fighter defender, int round)
        {
            int damage = Roll(attacker.MinAttack, attacker.MaxAttack);
            string skill = null;
            if (attacker.Skill != null && attacker.Mp >= attacker.Skill.Spell)
            {
                skill = attacker.Skill.MagicName;
                attacker.Mp -= attacker.Skill.Spell;
                damage += Roll(attacker.Skill.Power, attacker.Skill.MAXPower);
            }
            damage = Math.Max(1, damage - Roll(defender.MinDefence, defender.MaxDefence));
            defender.Life = Math.Max(0, defender.Life - damage);
            string how = skill == null ? " 攻击 " : " 使用 " + skill + " 攻击 ";
            return Line(attacker, defender, round, damage, skill, attacker.Name + how + defender.Name + " 造成 " + damage + " 点伤害");
        }

        private static FightMessage Line(Fighter attacker, Fighter defender, int round, int damage, string skill, string message)
        {
            return new FightMessage
            {
                AttackerName = attacker.Name,
                DefenserName = defender.Name,
                AttackerLife = attacker.Life,
                DefenserLife = defender.Life,
                AttackerMp = attacker.Mp,
                DefenserMp = defender.Mp,
                AttackDemage = damage,
                SkillName = skill,
                Round = round,
                Message = message
            };
        }

        /// <summary>Adds the last line and the reward of a won fight, and charges the fight seconds (lines + 2).</summary>
        private List<FightMessage> Finish(HumData hum, Fighter hero, Fighter enemy, List<FightMessage> lines, int exp, int gold, Items drop)
        {
            int round = lines[lines.Count - 1].Round;
            if (enemy.Life == 0)
            {
                DateTime doubleUntil;
                if (DateTime.TryParse(hum.nExpTime, out doubleUntil) && doubleUntil > DateTime.Now)
                {
                    exp *= 2;
                }
                hum.nGold += gold;
                FightMessage last = Line(hero, enemy, round, 0, "打败了", hero.Name + " 打败了 " + enemy.Name + "，获得 " + exp + " 点经验，" + gold + " 金币");
                last.Exp = exp;
                last.IsLevelUp = AddExp(hum, exp);
                if (drop != null)
                {
                    GiveItem(hum.nIdx, drop, 1);
                    last.DropMessage = hum.sChrName + " 获得了 " + drop.Name;
                    last.Message += "，" + last.DropMessage;
                }
                lines.Add(last);
            }
            else
            {
                lines.Add(Line(enemy, hero, round, 0, "被打败", hero.Name + " 被 " + enemy.Name + " 打败了"));
            }
            hum.TotalFightCount -= lines.Count + 2;
            return lines;
        }

        private int Roll(int min, int max)
        {
            return Random.Next(min, Math.Max(min, max) + 1);
        }

        /// <summary>Mining: a mineral (StdMode 43) into the package.</summary>
        public Items DigMineral(HumDataIndex index)
        {
            if (FindHum(index.nIdx) == null)
            {
                return null;
            }
            List<Items> minerals = Items.Where(k => k.StdMode == 43).ToList();
            Items found = minerals[Random.Next(minerals.Count)];
            GiveItem(index.nIdx, found, 1);
            return found;
        }

        public void AutoFight(AutoFight request)
        {
            AutoFights.RemoveAll(a => a.sChrName == request.sChrName);
            AutoFights.Add(request);
        }

        /// <summary>The offline result: 10 exp per minute per map number, for as many minutes as fight seconds remain.</summary>
        public string GetAutoFightResult(string name)
        {
            AutoFight kept = AutoFights.FirstOrDefault(a => a.sChrName == name);
            HumData hum = FindHum(name);
            if (kept == null || hum == null)
            {
                return "没有离线挂机记录";
            }
            AutoFights.Remove(kept);
            int minutes = (int)Math.Max(0, (DateTime.Now - kept.OffLineTime).TotalMinutes);
            minutes = (int)Math.Min(minutes, Math.Max(0, hum.TotalFightCount) / 60);
            int exp = minutes * 10 * Math.Max(1, kept.MapCode);
            hum.TotalFightCount -= minutes * 60;
            AddExp(hum, exp);
            return "离线挂机 " + minutes + " 分钟，获得经验 " + exp;
        }

        public void SaveItemClearSettings(ItemClearSettings settings)
        {
            ItemClearSettings.RemoveAll(s => s.sChrName == settings.sChrName);
            ItemClearSettings.Add(settings);
        }
    }
}
