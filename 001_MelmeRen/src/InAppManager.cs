/*
 * Runs an iOS in-app purchase as a two-step exchange with a game server. ConsumPurchase posts the
 * user and product to the step URL, and a successful reply stores a purchase token and starts the
 * StoreKit purchase. ConsumProduct, given the finished transaction, then posts its receipt and the
 * token to the final URL for validation. Both requests are encrypted form posts sent from
 * coroutines, and failures and validation replies end by raising PurchaseCompleteEvent and
 * clearing the in-progress flag. If a validation post fails, the pending purchase is written to a
 * cache file; Init reloads it, and RestoreConsumProduct resends saved records one at a time. Init
 * and SetURL must run before any request.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
public class InAppManager : MonoBehaviour
{
    #region - Instance -
    private static InAppManager ms_instance = null;
    /// <summary>
    /// Returns the existing component if one is in the scene; otherwise it creates a GameObject
    /// that survives scene loads and carries an InAppListener alongside the new manager.
    /// </summary>
    public static InAppManager Instance
    {
        get
        {
            if (null == ms_instance)
            {
                ms_instance = FindObjectOfType(typeof(InAppManager)) as InAppManager;

                if (null == ms_instance)
                {
                    GameObject obj = new GameObject("InAppManager");
                    DontDestroyOnLoad(obj);

                    obj.AddComponent<InAppListener>();

                    ms_instance = obj.AddComponent<InAppManager>();
                }
            }
            return ms_instance;
        }
    }
    #endregion

    private string appkey = string.Empty;
    private string m_bundleId = string.Empty;

    private string m_uid = string.Empty;
    private string m_strProductID = string.Empty;

    /// <summary>
    /// Set when ConsumPurchase starts and cleared in PurchaseError and PurchaseComplete, so it
    /// stays true across the whole server and store round trip.
    /// </summary>
    private bool m_isPlayPurchase = false;

    public bool IsPlayPurchase
    {
        get { return m_isPlayPurchase; }
    }

    public string ProductID
    {
        get { return m_strProductID; }
    }

    private string m_strPurchaseData = string.Empty;
    private string m_strSignature = string.Empty;
    /// <summary>
    /// Token returned by the step request; ConsumProduct and MakeJson read it, so it must be set
    /// before the store transaction reaches validation.
    /// </summary>
    private string m_strPurchaseToken = string.Empty;
    private string m_strSignData = string.Empty;
    private string m_strTxID = string.Empty;
    private string m_strPaymentID = string.Empty;

    private string PurchaseToken
    {
        get { return m_strPurchaseToken; }
    }



    private string dev_urlInappFinal = string.Empty;
    private string dev_urlInappStep1 = string.Empty;

    /// <summary>
    /// Unsent validation records loaded from or saved to the cache file; index 0 is the next one
    /// RestoreConsumProduct sends and the one GetCurrentRestoreProductID reports.
    /// </summary>
    private List<Dictionary<string, object>> m_listdictPruchaseData = new List<Dictionary<string, object>>();

    private Dictionary<string, StoreProductInfo> m_dictStoreProductInfo = new Dictionary<string, StoreProductInfo>();

    /// <summary>
    /// Loads pending records before asking the store for product data, so saved records are
    /// available as soon as Init returns.
    /// </summary>
    public void Init(string bundleId, string[] arryProduct)
    {
        m_bundleId = bundleId;

        PurchaseDataLoad();
        StoreKitBinding.requestProductData(arryProduct);
    }
    public void SetURL(string strStep, string strFinal)
    {
        dev_urlInappFinal = strFinal;
        dev_urlInappStep1 = strStep;
    }

    public void GoogleQueryInventory(string[] skus)
    {
    }

    /// <summary>
    /// Stores uid, product and param1 for the later validation message; the request sends uid both
    /// as UID and as ToUID. The reply is handled by Response_ConsumPurchase, or by PurchaseError on
    /// a transport failure.
    /// </summary>
    public void ConsumPurchase(string uid, long param1, string strProductId)
    {
        m_isPlayPurchase = true;
        m_uid = uid;
        m_strProductID = strProductId;
        m_param1 = param1;

        Dictionary<string, object> dictItem = new Dictionary<string, object>();
        dictItem.Add("UID", uid);
        dictItem.Add("ProductID", strProductId);
        dictItem.Add("ToUID", uid);

        string strJson = MiniJSON.Json.Serialize(dictItem);

        StartCoroutine(RequestConsumPurchase(strJson));
    }

    public string GetCurrentRestoreProductID()
    {
        if (m_listdictPruchaseData.Count == 0)
            return string.Empty;

        return Convert.ToString(m_listdictPruchaseData[0]["ProductID"]);
    }

    /// <summary>
    /// Builds the validation message from the fields stored by ConsumPurchase and
    /// Response_ConsumPurchase plus the transaction's base64 receipt, with the store type sent as
    /// its integer value.
    /// </summary>
    public void ConsumProduct(StoreKitTransaction transaction)
    {
        Dictionary<string, object> dictFinal = new Dictionary<string, object>();
        Dictionary<string, object> dictPurchaseInfo = new Dictionary<string, object>();

        dictPurchaseInfo.Add("PurchaseData", transaction.base64EncodedTransactionReceipt);
        dictPurchaseInfo.Add("AppID", m_bundleId);
        dictPurchaseInfo.Add("ProductID", m_strProductID);

        dictFinal.Add("StoreType", (int)GetStoreType());
        dictFinal.Add("PurchaseToken", PurchaseToken);
        dictFinal.Add("ToUID", m_uid);
        dictFinal.Add("PurchaseInfo", dictPurchaseInfo);
        dictFinal.Add("UID", m_uid);
        dictFinal.Add("p01", m_param1);

        string msg = MiniJSON.Json.Serialize(dictFinal);

        StartCoroutine(RequestValidation(msg));
    }

    /// <summary>
    /// Removes the first saved record from the list before sending it, with p01 set to 0 and the
    /// caller's uid as UID while ToUID comes from the record. Passing restore=true means a failed
    /// send saves the remaining list without appending the current purchase fields.
    /// </summary>
    public void RestoreConsumProduct(string uid)
    {
        if (m_listdictPruchaseData.Count <= 0)
            return;

        Dictionary<string, object> dictOld = m_listdictPruchaseData[0];
        m_listdictPruchaseData.RemoveAt(0);

        Dictionary<string, object> dictFinal = new Dictionary<string, object>();
        Dictionary<string, object> dictPurchaseInfo = new Dictionary<string, object>();

        dictPurchaseInfo.Add("PurchaseData", dictOld["PurchaseData"]);
        dictPurchaseInfo.Add("AppID", m_bundleId);
        dictPurchaseInfo.Add("ProductID", dictOld["ProductID"]);
        dictPurchaseInfo.Add("Signature", dictOld["Signature"]);

        dictFinal.Add("StoreType", (int)GetStoreType());
        dictFinal.Add("PurchaseToken", dictOld["PurchaseToken"]);
        dictFinal.Add("ToUID", dictOld["ToUID"]);
        dictFinal.Add("PurchaseInfo", dictPurchaseInfo);

        dictFinal.Add("UID", uid);
        dictFinal.Add("p01", 0);

        string msg = MiniJSON.Json.Serialize(dictFinal);
        StartCoroutine(RequestValidation(msg, true));
    }



    long m_param1;

    #region - PURCAHSE COMPLETE EVENT-
    /// <summary>
    /// Arguments are success, server error code and the decrypted response text, which is null when
    /// the request failed.
    /// </summary>
    public static event System.Action<bool, int, string> PurchaseCompleteEvent;

    public void PurchaseError()
    {
        PurchaseCompleteEvent(false, 0, null);

        m_isPlayPurchase = false;
    }

    public void PurchaseComplete(bool isSuccess, int errorCode, string responseData)
    {
        PurchaseCompleteEvent(isSuccess, errorCode, responseData);

        m_isPlayPurchase = false;
    }
    #endregion

    #region - USERDATE FILE-
    /// <summary>
    /// Reads the whole cache file and parses it only when the converted string is non-empty; a
    /// missing file leaves the list as it is.
    /// </summary>
    public void PurchaseDataLoad()
    {
        string strFileName = GetPruchaseDataFilePath();

        if (File.Exists(strFileName))
        {
            byte[] tmpByte = File.ReadAllBytes(strFileName);

            string strTemp = Utility.ToString(tmpByte);

            if (!string.IsNullOrEmpty(strTemp))
            {
                LoadJson(strTemp);
            }
        }
    }

    /// <summary>
    /// FileMode.Create truncates the file, so each save rewrites it with the full JSON from
    /// MakeJson rather than appending.
    /// </summary>
    public void PurchaseDataSave(bool bRestore = false)
    {
        string strFileName = GetPruchaseDataFilePath();

        byte[] tmpByte = Utility.ToByteArray(MakeJson(bRestore));

        FileStream fs = new FileStream(strFileName, FileMode.Create);

        if (fs != null)
        {
            fs.Write(tmpByte, 0, tmpByte.Length);
            fs.Close();
        }
    }

    /// <summary>
    /// Returns an empty string for a product that has not been reported through
    /// AddStoreProductInfo.
    /// </summary>
    public string GetStoreProductFormatedPrice(string storeProductId)
    {
        if (m_dictStoreProductInfo.ContainsKey(storeProductId))
            return m_dictStoreProductInfo[storeProductId].formattedPrice;

        return string.Empty;
    }

    private class StoreProductInfo
    {
        public string formattedPrice;
        public string title;
        public string description;
        public string currencySymbol;
        public string currencyCode;

        public StoreProductInfo(string _formattedPrice, string _title, string _description, string _currencySymbol, string _currencyCode)
        {
            this.formattedPrice = _formattedPrice;
            this.title = _title;
            this.description = _description;
            this.currencySymbol = _currencySymbol;
            this.currencyCode = _currencyCode;
        }

    }

    /// <summary>
    /// Expects a root object whose PurchaseInfo is a list of objects; every value is cast to
    /// string, and each record is appended to the in-memory list.
    /// </summary>
    private void LoadJson(string json)
    {
        Dictionary<string, object> tmpDict = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;

        object tmpObj = null;
        if (tmpDict.ContainsKey("PurchaseInfo") && tmpDict.TryGetValue("PurchaseInfo", out tmpObj))
        {
            List<object> list = (List<object>)tmpObj;

            foreach (Dictionary<string, object> item in list)
            {
                Dictionary<string, object> tmpInfo = new Dictionary<string, object>();

                foreach (KeyValuePair<string, object> kv in item)
                {
                    tmpInfo.Add(kv.Key, (string)kv.Value);
                }
                m_listdictPruchaseData.Add(tmpInfo);
            }
        }
    }

    #endregion

    #region - REQUEST-

    /// <summary>
    /// On a network failure or empty body the pending data is saved before Response_Validation
    /// runs, so the file is written before listeners hear of the failure.
    /// </summary>
    IEnumerator RequestValidation(string msg, bool bResotre = false)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("MSG", BowlingKingWebCommon.BKPacketEncryptor.Encrypt(msg));

        WWW www = new WWW(dev_urlInappFinal, wwwForm);
        yield return www;

        // A request counts as successful only if it returned no error and a non-empty body.
        bool isWWWSuccess = www != null && string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text);
        string responseData = null;

        if (isWWWSuccess)
        {
            responseData = BowlingKingWebCommon.BKPacketEncryptor.Decrypt(www.text);
        }
        else
        {
            PurchaseDataSave(bResotre);
        }

        Response_Validation(isWWWSuccess, responseData);
    }


    private GalnevexCommon.eStoreType GetStoreType()
    {
        return GalnevexCommon.eStoreType.eStoreType_IOS;
    }

    /// <summary>
    /// The defaults stay false and 0 when the request failed or the keys are absent, so
    /// PurchaseCompleteEvent then reports failure with error code 0.
    /// </summary>
    private void Response_Validation(bool isWWWSuccess, string responseData)
    {
        bool isSuccess = false;
        int errorCode = 0;

        if (isWWWSuccess)
        {
            // Result must be a boolean. ERR comes from MiniJSON as a long, so it is converted.
            Dictionary<string, object> root = MiniJSON.Json.Deserialize(responseData) as Dictionary<string, object>;

            if (root.ContainsKey("Result"))
            {
                isSuccess = (bool)root["Result"];
            }

            if (root.ContainsKey("ERR"))
            {
                errorCode = Convert.ToInt32(root["ERR"]);
            }
        }

        PurchaseComplete(isSuccess, errorCode, responseData);
    }


    /// <summary>
    /// Step one of a purchase: any transport failure goes straight to PurchaseError, so the store
    /// purchase is never started.
    /// </summary>
    IEnumerator RequestConsumPurchase(string msg)
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("MSG", BowlingKingWebCommon.BKPacketEncryptor.Encrypt(msg));

        WWW www = new WWW(dev_urlInappStep1, wwwForm);
        yield return www;

        bool isWWWSuccess = www != null && string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text);
        if (isWWWSuccess)
        {
            string strTemp = BowlingKingWebCommon.BKPacketEncryptor.Decrypt(www.text);


            Response_ConsumPurchase(strTemp);
        }
        else
        {
            PurchaseError();
        }
    }


    /// <summary>
    /// A true Result keeps the returned token and asks StoreKit for one unit of the stored product;
    /// a false Result ends the purchase through PurchaseError.
    /// </summary>
    void Response_ConsumPurchase(string strJson)
    {
        Dictionary<string, object> dict = (Dictionary<string, object>)MiniJSON.Json.Deserialize(strJson);

        bool bResult = Convert.ToBoolean(dict["Result"]);
        if (bResult)
        {
            string strPurchaseToken = Convert.ToString(dict["PurchaseToken"]);
            m_strPurchaseToken = strPurchaseToken;

            StoreKitBinding.purchaseProduct(m_strProductID, 1);//미니멈 1
        }
        else
        {
            PurchaseError();
        }
    }

    #endregion

    #region - ETC-
    /// <summary>
    /// Starts from every pending record; when not restoring it also appends the current purchase
    /// fields as a new record, both to the output and to the in-memory list, so each such save in a
    /// session adds one record.
    /// </summary>
    private string MakeJson(bool bRestore = false)
    {
        Dictionary<string, object> dictHead = new Dictionary<string, object>();
        Dictionary<string, object> dictItem = new Dictionary<string, object>();
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

        if (m_listdictPruchaseData.Count > 0)
        {
            foreach (Dictionary<string, object> item in m_listdictPruchaseData)
            {
                list.Add(item);
            }
        }

        if (!bRestore)
        {
            dictItem.Add("PurchaseData", m_strPurchaseData);
            dictItem.Add("Signature", m_strSignature);
            dictItem.Add("PurchaseToken", PurchaseToken);
            dictItem.Add("ProductID", m_strProductID);

            dictItem.Add("signdata", m_strSignData);
            dictItem.Add("txid", m_strTxID);
            dictItem.Add("ToUID", m_uid);

            list.Add(dictItem);
            m_listdictPruchaseData.Add(dictItem);
        }

        dictHead.Add("PurchaseInfo", list);

        return MiniJSON.Json.Serialize(dictHead);
    }

    /// <summary>
    /// The file lives under Application.temporaryCachePath.
    /// </summary>
    string GetPruchaseDataFilePath()
    {
        string strFileName = "PurcahseFaileData";

        return Path.Combine(Application.temporaryCachePath, strFileName);
    }

    public void SetAwaitingVerificationData(string purchaseData, string signature)
    {
        m_strPurchaseData = purchaseData;
        m_strSignature = signature;
    }
    public void SetTXIDAndSignData(string txId, string signData)
    {
        this.m_strTxID = txId;
        this.m_strSignData = signData;
    }
    public void SetPaymentID(string paymentId)
    {
        m_strPaymentID = paymentId;
    }

    /// <summary>
    /// Returns true while records are pending; when none remain it also deletes the cache file, so
    /// an empty list leaves no file behind.
    /// </summary>
    public bool IsValidationFaileData()
    {
        if (m_listdictPruchaseData.Count > 0)
            return true;

        string strFileName = GetPruchaseDataFilePath();

        if (File.Exists(strFileName))
            File.Delete(strFileName);

        return false;
    }

    /// <summary>
    /// Updates an existing entry in place or adds a new one, so a repeated product id replaces its
    /// data instead of throwing.
    /// </summary>
    public void AddStoreProductInfo(string storeProductId, string formattedPrice, string title, string description, string currencySymbol, string currencyCode)
    {
        StoreProductInfo tempStoreProductInfo = null;
        if (m_dictStoreProductInfo.TryGetValue(storeProductId, out tempStoreProductInfo))
        {
            tempStoreProductInfo.formattedPrice = formattedPrice;
            tempStoreProductInfo.title = title;
            tempStoreProductInfo.description = description;
            tempStoreProductInfo.currencySymbol = currencySymbol;
            tempStoreProductInfo.currencyCode = currencyCode;
        }
        else
        {
            m_dictStoreProductInfo.Add(storeProductId, new StoreProductInfo(formattedPrice, title, description, currencySymbol, currencyCode));
        }
    }
    #endregion

}
