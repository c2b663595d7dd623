/*
 * Store data for items that can be bought. LoadEntry reads cost, currency, status, trade and
 * recycle flags and an add/remove date window from the chart row. The IAP reference list is built
 * on first read by scanning every IAP def's bundle packs for this def's ID, in the pack list that
 * matches the def's subtype, and is then kept for later reads. Trading and recycling are refused
 * for any item found in an IAP pack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PurchasableDef : BundledDef
{
    [Header("Localization")]
    public string localizedNameID;
    [Header("Store")]
    public CurrencyType storeCurrencyType;
    public int storeCost;
    public PurchasableDefStatus storeStatus;

    [NonSerialized]
    List<string> _iapRefArray = null;

    public bool cantTrade = false;
    public bool cantRecycle = false;

    public DateTime dateAdd;
    public DateTime dateRemove;
    public bool useDateAddRemove;
    public string calendarRef;

    /// <summary>
    /// Loaded from the chart. Zero or a negative value means it is derived from the store cost on
    /// first read.
    /// </summary>
    int _storeRecycleValue;

    public bool isIAP { get { return iapRefArray != null && iapRefArray.Count > 0; } }

    public List<string> iapRefArray
    {
        get
        {
            // The scan runs only on first access, and later reads return the same list.
            if (_iapRefArray == null)
            {
                _iapRefArray = new List<string>();

                var iapDefIDs = ChartDataObject<IAPDef, IAPChartData>.GetDefIDs();

                var isAvatarAccessory = this is AvatarAccessoryDef;
                var isDenAccessory = this is DenAccessoryDef;
                var isDen = this is DenDef;
                var isAvatar = this is AvatarDef;
                var isEBook = this is EBookDef;

                for (int i = 0; i < iapDefIDs.Count; i++)
                {
                    var def = ChartDataObject<IAPDef, IAPChartData>.GetDefWithDefID(iapDefIDs[i]);
                    if (def != null)
                    {
                        for (int j = 0; j < def.bundlePackRefArray.Count; j++)
                        {
                            var bundleDef = ChartDataObject<BundlePackDef, BundlePackChartData>.GetDefWithDefID(def.bundlePackRefArray[j]);
                            if (bundleDef != null)
                            {
                                if (_iapRefArray.Contains(defID))
                                {
                                    continue;
                                }

                                // Only the pack list for this def's subtype is searched, so an
                                // avatar accessory is matched only against avatarAccessories.
                                if (isAvatarAccessory && bundleDef.avatarAccessories.Contains(defID))
                                {
                                    _iapRefArray.Add(def.defID);
                                }
                                else if (isDenAccessory && bundleDef.denAccessories.Contains(defID))
                                {
                                    _iapRefArray.Add(def.defID);
                                }
                                else if (isDen && bundleDef.dens.Contains(defID))
                                {
                                    _iapRefArray.Add(def.defID);
                                }
                                else if (isEBook && bundleDef.eBooks.Contains(defID))
                                {
                                    _iapRefArray.Add(def.defID);
                                }
                                else if (isAvatar && bundleDef.avatars.Contains(defID))
                                {
                                    _iapRefArray.Add(def.defID);
                                }
                            }
                        }
                    }
                }
            }
            return _iapRefArray;
        }
    }

    public int storeRecycleValue
    {
        get
        {
            if (_storeRecycleValue <= 0)
            {
                // Sapphire items recycle for their cost times the sapphire multiplier. Other
                // currencies take the gems percent of the cost, truncated by the int cast.
                if (storeCurrencyType == CurrencyType.Sapphires)
                    _storeRecycleValue = storeCost * GlobalChartData.DEFAULT_RECYCLE_SAPPHIRES_MULTIPLIER;
                else
                    _storeRecycleValue = (int)(storeCost * GlobalChartData.DEFAULT_RECYCLE_GEMS_PERCENT);
            }
            return _storeRecycleValue;
        }
    }

    /// <summary>
    /// Any IAP link blocks trading and recycling, whatever the cant flags say.
    /// </summary>
    public virtual bool canTrade { get { return !(isIAP || cantTrade); } }
    public virtual bool canRecycle { get { return !(isIAP || cantRecycle); } }

    public override void LoadEntry()
    {
        base.LoadEntry();

        localizedNameID = LoadString("LocalizedName");
        // Currency and status are stored as integers in the chart and cast to their enums without
        // range checks.
        storeCurrencyType = (CurrencyType)LoadInt("StoreCurrencyType");
        storeCost = LoadInt("StoreCost");
        storeStatus = (PurchasableDefStatus)LoadInt("StoreStatus");
        _storeRecycleValue = LoadInt("StoreRecycleValue");

        useDateAddRemove = LoadBool("UseDateAddRemove", false);
        calendarRef = LoadString("CalendarRef");

        cantTrade = LoadBool("CantTrade", false);
        cantRecycle = LoadBool("CantRecycle", false);

        dateAdd = LoadDate("DateAdd");
        dateRemove = LoadDate("DateRemove");
        // The stored removal date is one day after the chart value.
        dateRemove = dateRemove.AddDays(1);
    }
}
