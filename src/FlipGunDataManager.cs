/*
 * Holds the player's saved progress: best score, gold, unlocked gun ids and per-gun unlock
 * progress strings. The save manager reads the object through GetData and pushes stored JSON back
 * through SetData. SetData must therefore run before any getter touches mData. Gold changes are
 * pushed straight to the UI's gold labels.
 */
using System;
using System.Collections.Generic;
using com.bradevio.Collections;
using UnityEngine;

public class FlipGunDataManager : Singleton<FlipGunDataManager>, ISaveData
{
    [Serializable]
    public class FlipGunData
    {
        [Serializable]
        public class GunUnlockDataDictionary : SerializableDictionaryBase<int, string>
        {

        }

        public int HighestScore;
        public int Gold;
        public GunUnlockDataDictionary GunData;
        public List<int> UnlockedList;

        public FlipGunData()
        {
            HighestScore = 0;
            Gold = 925252525;
            GunData = new GunUnlockDataDictionary();
            UnlockedList = new List<int>();
        }
    }

    private FlipGunData mData;

    public int GetCurrentGold()
    {
        return mData.Gold;
    }

    public int GetHighestScore()
    {
        return mData.HighestScore;
    }

    public int SetHighestScore(int new_score)
    {
        return mData.HighestScore = new_score;
    }

    public void UnlockGun(int id)
    {
        if (!mData.UnlockedList.Contains(id))
        {
            mData.UnlockedList.Add(id);

            // Unlocking saves at once; an id that is already unlocked is ignored and causes no
            // save.
            Singleton<SaveGameManager>.Instance.Save(true, true);
        }
    }

    public bool IsGunUnlocked(int id)
    {
        return mData.UnlockedList.Contains(id);
    }

    public string GetGunUnlockData(int id)
    {
        // A missing entry is stored as an empty string first, so this lookup does not throw and
        // callers read empty as zero progress.
        if (!mData.GunData.ContainsKey(id))
        {
            mData.GunData[id] = string.Empty;
        }

        return mData.GunData[id];
    }

    public void SetUnlockData(int id, string data)
    {
        mData.GunData[id] = data;
    }

    public object GetData()
    {
        return mData;
    }

    public void RegisterSaveData()
    {
        Singleton<SaveGameManager>.Instance.RegisterMandatoryData("gamedata", this);
    }

    public void SetData(string data)
    {
        if (data == null || data == string.Empty)
        {
            //Default data
            mData = null;
        }
        else
        {
            mData = JsonUtility.FromJson<FlipGunData>(data);
        }

        // Covers both empty input and JSON that parses to null; a fresh profile starts with gun 0
        // already unlocked.
        if (mData == null)
        {
            mData = new FlipGunData();
            mData.UnlockedList.Add(0);
        }
    }

    public void AddGold(int amount)
    {
        mData.Gold += amount;
        SingletonMono<UIManager>.Instance.SetGold(mData.Gold);
    }

    public void UseGold(int amount)
    {
        // No balance check here; the gold buy button compares the cost with GetCurrentGold before
        // calling this.
        mData.Gold -= amount;
        SingletonMono<UIManager>.Instance.SetGold(mData.Gold);
    }

}
