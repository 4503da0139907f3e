/*
 * Small shared helpers: a fixed lookup from table names to 32-character hex strings, a check for
 * two times falling on one calendar day, and a plain data holder for a hero ability's training
 * state.
 */
using System;
using System.Collections.Generic;


using System.Net.Sockets;
using UnityEngine;





public static class TableMD5Comfig
{
	public static Dictionary<string, string> tableMD5Dic; 
	/// <summary>
	/// Runs once before tableMD5Dic is first used; the dictionary is filled in a local and assigned
	/// at the end, so the field is never seen partly filled, and Add throws on a repeated name, so
	/// each key must be unique.
	/// </summary>
	static TableMD5Comfig()
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
        // Keys use the default case-sensitive comparer, so lookups must match these spellings
        // exactly, such as "LuckydrawTable" or "GateDiff", which differ from the type names
        // PreLoader uses.
        dic.Add("AchievementTable", "746e88b347a25d6675199f804cf68996");
		dic.Add("AllyTowerTable", "0316040d2d8845ebf7cc51d3f85e9dc8");
		dic.Add("BombTable", "8267f0f4e5ea3cedf3d8cd6094627414");
		dic.Add("CardAbilityTable", "864c1c876a6f8f891782c6d73a879031");
		dic.Add("CardAndAbilityTable", "d41d8cd98f00b204e9800998ecf8427e");
		dic.Add("CardTable", "e327493bc8af7108d24319da553eab81");
		dic.Add("CharacterAnimTable", "30e84ebaf09fa26af6888298118a060a");
		dic.Add("ConstText", "a508eb1159694044bc33f9d28397968b");
		dic.Add("Coop_Table", "1bb87ee74eaf3f85fa11f2eda14436d4");
		dic.Add("DailyRewardTable", "37693aee0a65c3a7a8b87a27b5a723bc");
		dic.Add("DefaultDataTable", "d101c3f8ad8c6da48ea1103e5eb736e8");
		dic.Add("DrawKeyTable", "6bfd17e412dd53057f87d5d217ea037f");
		dic.Add("EnergyTable", "8d482908cf144c627e74c8db4c57a24e");
		dic.Add("ExperienceAndLevel", "3676788415d071884d466d03cb6411ec");
		dic.Add("ObsaLia_Price", "bde5afd3ac9f4c29ce7db7cfd668ddc7");
		dic.Add("GateDiff", "dc2ba200c529c5f5f7aa1a09061d3c05");
		dic.Add("GateTable", "a7bd6c2243e8d13c3c331bcb9cdf2a10");
		dic.Add("HeroAbilityTable", "ac8c3b6d7099b694ced56269ac4fa715");
		dic.Add("HeroAvatar", "c949ac1f73cbdea53eb6e74e3e02bdad");
		dic.Add("HeroEquipmentTable", "cf4cba4f28f29acf342840b9addee490");
		dic.Add("IAPTable", "ee0fff16e0d0df0b3aeeb6f14e443bb7");
		dic.Add("LevelConfig", "36943d4c2c12adda3e7e22e418967365");
		dic.Add("LevelUpAllyTable", "9ba1b0ccab2aec60c6951bf82e8a17fb");
		dic.Add("LevelUpMonsterTable", "e8abf2db69deba600c349b16ab786172");
		dic.Add("LuckyDrawCostTable", "3239c1adc4bb3931b453638bd7b34496");
		dic.Add("LuckydrawTable", "2071bba99a9f2e99f407a8bdc35a591c");
		dic.Add("MKChest", "b2e7e0104f38e52af17f7141e6326939");
		dic.Add("MKDialogue", "f3e757787affccec033dd7911cd9e0ad");
		dic.Add("MainHeroTable", "0b8bb5f9b2bc7b458425dc68ee4356b4");
		dic.Add("ModelScaleTable", "a53a72fa20b4f1374815e18d9388f061");
		dic.Add("MonsterAndAllyTowerTable", "d41d8cd98f00b204e9800998ecf8427e");
		dic.Add("MonsterHeroTable", "5d7aaea728e59b67e2e9f3f0b95a2798");
		dic.Add("MonsterTable", "81e8a296b6bbbab284fa62850e5e8ef4");
		dic.Add("NewUnlockTable", "f8b05aa3451c3fdccf1700b6f5cbfcdb");
		dic.Add("NotificationContentTable", "56ffe610812af21396b260efda5a70b9");
		dic.Add("Packs", "e66925c17c3481543e491cd7ae3f2e06");
		dic.Add("PotionTable", "b04a01b51650c5cebd01cd4658509d05");
		dic.Add("RedeemTable", "3c4f790934a218fbbfb724cc067614e0");
		dic.Add("SkillAndResourceTable", "c568bc71ccb737c3d785a29157abf814");
		dic.Add("SoundMix", "e76e042fb1836cc5b32dcd1e2c01159a");
		dic.Add("StoreItemListTable", "587b3dd1dd7160cde7ec6f896a4070ad");
		dic.Add("SymbolsTable", "423fddf129abb20f04911bd74c8863de");
		dic.Add("TestServerUrlTable", "97f4da4354013c9ffc886e62a1d727ed");
		dic.Add("TipsTable", "447e6eefb2a202a0d989182285c501fe");
		dic.Add("TransformTable", "8250b7823060059210edc6098c1bbb58");
		dic.Add("UIEntryButtonTable", "68fcadb4c2f4a138f4e7fba185765647");
		dic.Add("UIPageTable", "9391ee81d20451e810b7d18b091ecca5");
		dic.Add("UnitSound", "8d8effb20222d55aab04aa63d4df78f4");
		dic.Add("UnitVisualList", "79194644cd3b7681d50869f7f5093c2f");
		dic.Add("UnlockHerosTable", "ff3498d8f3d0963885ab32674985129d");
		dic.Add("WaveConfig_MonsterLevel", "08674186861e41dd87c61c4aa6277d8e");
		dic.Add("HeroItem", "0ce65ecc9d518ac4e7fce604227c056f");
		dic.Add("Unlock", "19449bb67a6343d3a98a8456acf197ea");
		tableMD5Dic = dic;
	}



}

public class TimeTools
{

	public TimeTools()
	{

	}

	/// <summary>
	/// Compares day, month and year only, so 11:59 PM and 12:01 AM of one day give true, while the
	/// same day number in another month gives false; DateTime.Kind is not checked, so a UTC and a
	/// local value are compared by their raw fields.
	/// </summary>
	public static bool IsTheSameDay(DateTime dayTime1, DateTime dayTime2)
	{
		if (dayTime1.Day == dayTime2.Day && dayTime1.Month == dayTime2.Month && dayTime1.Year == dayTime2.Year)
		{
			return true;
		}
		return false;
	}
}
/// <summary>
/// Holds one hero ability's training state as public fields, with no behaviour of its own.
/// </summary>
public class TrainingAbility
{
	public int heroID;
	public int AbilityID;
	public int level;
	public bool isUnlock;
	public bool isFUTE;
	public string abilityName;
	public string StartTime;
	public bool isComplated;    //训练是否完成
	public bool isNotification;   // 通知；
	public string complateTime;
	public int costTime;

	public TimeSpan remainingTime;
	public float process;

	public TrainingAbility()
	{

	}
}
