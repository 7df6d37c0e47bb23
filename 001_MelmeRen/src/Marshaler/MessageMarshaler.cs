/*
 * Extension methods on a ProudNet Message that put the game's protocol collections and classes on
 * the wire and take them off again, as matching Write and Read pairs. Each Read must take values
 * in exactly the order its Write puts them, since nothing but that order marks a field; changing
 * one side alone shifts every later value. Enums go as ints, and nested classes and list items
 * reuse the single-value pairs where those exist. Collections are a count followed by the items,
 * so a count of 0 reads back as an empty collection.
 */
using System.Collections.Generic;
using Nettention.Proud;
using MelmeRen;

namespace Marshaler
{
    /// <summary>
    /// Writes and reads the collections and protocol classes the game's RMIs carry, field by field
    /// in declaration order; a collection is its count and then its items.
    /// </summary>
    public static class MessageMarshaler
    {
        public static void Write(this Message msg, bool[] value)
        {
            // The count goes first so Read can size the array before reading items; with items
            // {true, false} the message holds 2, true, false.
            msg.Write(value.Length);
            foreach (bool v in value) { msg.Write(v); }
        }

        public static void Read(this Message msg, out bool[] value)
        {
            // Reads exactly count items; a count of 0 gives an empty array rather than null.
            int count; msg.Read(out count);
            value = new bool[count];
            for (int i = 0; i < count; i++) { msg.Read(out value[i]); }
        }

        public static void Write(this Message msg, int[] value)
        {
            msg.Write(value.Length);
            foreach (int v in value) { msg.Write(v); }
        }

        public static void Read(this Message msg, out int[] value)
        {
            int count; msg.Read(out count);
            value = new int[count];
            for (int i = 0; i < count; i++) { msg.Read(out value[i]); }
        }

        /// <summary>
        /// The list goes out as an array, and the Read below takes an array back and wraps it, so
        /// both ends use the int[] layout.
        /// </summary>
        public static void Write(this Message msg, List<int> value) { msg.Write(value.ToArray()); }

        public static void Read(this Message msg, out List<int> value)
        {
            int[] array; msg.Read(out array);
            value = new List<int>(array);
        }

        public static void Write(this Message msg, List<string> value)
        {
            msg.Write(value.Count);
            foreach (string v in value) { msg.Write(v); }
        }

        public static void Read(this Message msg, out List<string> value)
        {
            int count; msg.Read(out count);
            value = new List<string>();
            for (int i = 0; i < count; i++) { string v; msg.Read(out v); value.Add(v); }
        }

        public static void Write(this Message msg, Dictionary<int, int> value)
        {
            msg.Write(value.Count);
            // Pairs go in the dictionary's enumeration order, key then value; the reader does not
            // depend on that order.
            foreach (KeyValuePair<int, int> pair in value) { msg.Write(pair.Key); msg.Write(pair.Value); }
        }

        public static void Read(this Message msg, out Dictionary<int, int> value)
        {
            int count; msg.Read(out count);
            value = new Dictionary<int, int>();
            // Assigning by index rather than Add means a key sent twice keeps its last value
            // instead of throwing; pairs (5,1) and (5,3) read back as one entry 5 to 3.
            for (int i = 0; i < count; i++) { int k, v; msg.Read(out k); msg.Read(out v); value[k] = v; }
        }

        public static void Write(this Message msg, Dictionary<int, List<string>> value)
        {
            msg.Write(value.Count);
            // Each value is written with the List<string> form, so one entry is the key, the
            // string count, then the strings.
            foreach (KeyValuePair<int, List<string>> pair in value) { msg.Write(pair.Key); msg.Write(pair.Value); }
        }

        public static void Read(this Message msg, out Dictionary<int, List<string>> value)
        {
            int count; msg.Read(out count);
            value = new Dictionary<int, List<string>>();
            for (int i = 0; i < count; i++) { int k; List<string> v; msg.Read(out k); msg.Read(out v); value[k] = v; }
        }

        public static void Write(this Message msg, CReward value)
        {
            // The enum goes as its int value; Read casts it back without checking, so a number
            // with no RewardType name arrives as an unnamed enum value.
            msg.Write((int)value.Type);
            msg.Write(value.Key);
            msg.Write(value.Value);
        }

        public static void Read(this Message msg, out CReward value)
        {
            int type;
            value = new CReward();
            msg.Read(out type); value.Type = (RewardType)type;
            // Fields are filled straight through out, which works because CReward exposes fields,
            // not properties.
            msg.Read(out value.Key);
            msg.Read(out value.Value);
        }

        public static void Write(this Message msg, CRankingInfo value)
        {
            msg.Write((int)value.Type);
            msg.Write((int)value.State);
            msg.Write(value.Tier);
            msg.Write(value.Ranking);
            msg.Write(value.Score);
            msg.Write(value.Score_Stage1);
            msg.Write(value.Score_Stage2);
        }

        public static void Read(this Message msg, out CRankingInfo value)
        {
            int type, state;
            value = new CRankingInfo();
            msg.Read(out type); value.Type = (RankingType)type;
            // State is read second, after Type; any int the server sends is accepted, including
            // values beyond Started.
            msg.Read(out state); value.State = (RankingState)state;
            msg.Read(out value.Tier);
            msg.Read(out value.Ranking);
            msg.Read(out value.Score);
            msg.Read(out value.Score_Stage1);
            msg.Read(out value.Score_Stage2);
        }

        public static void Write(this Message msg, CRankingUserHistory value)
        {
            msg.Write((int)value.Type);
            msg.Write(value.Ranking);
            // The two rewards are nested with the CReward pair, so the record is 8 values: type,
            // rank, then 3 for each reward.
            msg.Write(value.RankingReward);
            msg.Write(value.TierReward);
        }

        public static void Read(this Message msg, out CRankingUserHistory value)
        {
            int type;
            value = new CRankingUserHistory();
            msg.Read(out type); value.Type = (RankingType)type;
            msg.Read(out value.Ranking);
            // out replaces the CReward instances the class creates by default with freshly read
            // ones.
            msg.Read(out value.RankingReward);
            msg.Read(out value.TierReward);
        }

        public static void Write(this Message msg, List<CRankingUserData> value)
        {
            msg.Write(value.Count);
            foreach (CRankingUserData v in value)
            {
                // Items are written inline, field by field, with no per-item helper; the Read
                // below must keep these eleven fields in the same order.
                msg.Write(v.UserPID); msg.Write(v.UserUID); msg.Write(v.Nick); msg.Write(v.CountryCode); msg.Write(v.FacebookUID);
                msg.Write(v.Ranking); msg.Write(v.Score); msg.Write(v.Tier); msg.Write(v.Level); msg.Write(v.Exp); msg.Write(v.TotalGame);
            }
        }

        public static void Read(this Message msg, out List<CRankingUserData> value)
        {
            int count; msg.Read(out count);
            value = new List<CRankingUserData>();
            for (int i = 0; i < count; i++)
            {
                // A new object per row, so each list entry is its own instance.
                CRankingUserData v = new CRankingUserData();
                msg.Read(out v.UserPID); msg.Read(out v.UserUID); msg.Read(out v.Nick); msg.Read(out v.CountryCode); msg.Read(out v.FacebookUID);
                msg.Read(out v.Ranking); msg.Read(out v.Score); msg.Read(out v.Tier); msg.Read(out v.Level); msg.Read(out v.Exp); msg.Read(out v.TotalGame);
                value.Add(v);
            }
        }

        public static void Write(this Message msg, List<CSearchPlayerInfo> value)
        {
            msg.Write(value.Count);
            foreach (CSearchPlayerInfo v in value) { msg.Write(v.UserPID); msg.Write(v.UserUID); msg.Write(v.Nick); }
        }

        public static void Read(this Message msg, out List<CSearchPlayerInfo> value)
        {
            int count; msg.Read(out count);
            value = new List<CSearchPlayerInfo>();
            for (int i = 0; i < count; i++)
            {
                CSearchPlayerInfo v = new CSearchPlayerInfo();
                msg.Read(out v.UserPID); msg.Read(out v.UserUID); msg.Read(out v.Nick);
                value.Add(v);
            }
        }

        public static void Write(this Message msg, CFriendInfo value)
        {
            // UserUID goes before UserPID here, unlike the ranking and search records, which lead
            // with UserPID; both sides of this pair must keep that order.
            msg.Write(value.UserUID); msg.Write(value.UserPID); msg.Write(value.FriendType); msg.Write(value.FacebookUID);
            msg.Write(value.CountryCode); msg.Write(value.IsAccept); msg.Write(value.IsBlocked); msg.Write(value.IsOnline);
            msg.Write(value.LastLoginTime);
        }

        public static void Read(this Message msg, out CFriendInfo value)
        {
            value = new CFriendInfo();
            msg.Read(out value.UserUID); msg.Read(out value.UserPID); msg.Read(out value.FriendType); msg.Read(out value.FacebookUID);
            msg.Read(out value.CountryCode); msg.Read(out value.IsAccept); msg.Read(out value.IsBlocked); msg.Read(out value.IsOnline);
            msg.Read(out value.LastLoginTime);
        }

        public static void Write(this Message msg, List<CFriendInfo> value)
        {
            msg.Write(value.Count);
            // Each item reuses the CFriendInfo pair above, so a list is its count followed by nine
            // values per friend.
            foreach (CFriendInfo v in value) { msg.Write(v); }
        }

        public static void Read(this Message msg, out List<CFriendInfo> value)
        {
            int count; msg.Read(out count);
            value = new List<CFriendInfo>();
            for (int i = 0; i < count; i++) { CFriendInfo v; msg.Read(out v); value.Add(v); }
        }
    }
}
