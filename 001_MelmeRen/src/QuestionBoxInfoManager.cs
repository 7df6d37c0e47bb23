using UnityEngine;
using System.Collections.Generic;
using GalnevexCommon;

public class QuestionBoxInfoManager
{

    /// <summary>
    /// Created lazily by Instance on first access and reused afterwards.
    /// </summary>
    static QuestionBoxInfoManager s_instance = null;
    private const string iteminfo_filename = "_RefQuestionBoxItem.xts";
    
    /// <summary>
    /// Keyed by each Node's ID; filled by Load and emptied at the start of every reload.
    /// </summary>
    private Dictionary<int, QuestionBoxInfo> m_dictQuestionBoxItemInfo = new Dictionary<int, QuestionBoxInfo>();

    public QuestionBoxInfoManager()
    {
    }


    public static QuestionBoxInfoManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new QuestionBoxInfoManager();
            }

            return s_instance;
        }
    }

    /// <summary>
    /// Must run before GetQuestionBoxItemInfo, or every lookup returns null; calling it again
    /// rebuilds the table.
    /// </summary>
    public void Load()
    {
        LoadQuestionBoxItemInfo();
    }

    private void LoadQuestionBoxItemInfo()
    {
        // Clearing first lets a reload re-add IDs without Add throwing on entries from the
        // previous load.
        m_dictQuestionBoxItemInfo.Clear();

        byte[] cacheData = ResourceManager.Instance.GetCacheData(iteminfo_filename);
        byte[] decrypt = Galnevex_Xts.Decrypt(cacheData);

        TinyXmlReader xml = new TinyXmlReader(Utility.ToString(decrypt));

        while (xml.Read())
        {
            // Each opening Node tag yields one record. Missing fields keep their defaults: ID 0,
            // type Invalid, item 0, amount 0.
            if (xml.tagName == "Node" && xml.isOpeningTag == true)
            {
                int id = 0;
                CommonDefine.QuestionBoxType type = CommonDefine.QuestionBoxType.Invalid;
                int itemId = 0;
                long amount = 0;

                // If a child tag repeats within one Node, the later value overwrites the earlier
                // one.
                while (xml.Read("Node"))
                {
                    if (xml.tagName == "ID" && xml.isOpeningTag == true)
                    {
                        // Non-numeric content makes Convert throw a FormatException, which aborts
                        // the whole load.
                        id = System.Convert.ToInt32(xml.content);
                    }

                    if (xml.tagName == "Type" && xml.isOpeningTag == true)
                    {
                        type = (CommonDefine.QuestionBoxType)System.Convert.ToInt32(xml.content);
                    }

                    if (xml.tagName == "ItemID" && xml.isOpeningTag == true)
                    {
                        itemId = System.Convert.ToInt32(xml.content);
                    }

                    if (xml.tagName == "Amount" && xml.isOpeningTag == true)
                    {
                        amount = System.Convert.ToInt64(xml.content);
                    }
                }

                // Two Nodes with the same ID make Add throw, leaving the table partly filled. Two
                // Nodes without IDs collide on 0 in the same way.
                m_dictQuestionBoxItemInfo.Add(id, new QuestionBoxInfo(id, type, itemId, amount));
            }
        }
    }

    /// <summary>
    /// An unknown ID yields null instead of an exception, so callers must check the result.
    /// </summary>
    public QuestionBoxInfo GetQuestionBoxItemInfo(int id)
    {
        QuestionBoxInfo retInfo = null;
        m_dictQuestionBoxItemInfo.TryGetValue(id, out retInfo);
        return retInfo;
    }
}
