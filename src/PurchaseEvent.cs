/*
 * Receives store callbacks by registering itself during Awake as the delegate of the StoreKit
 * component on the same GameObject. Product request results are ignored and transaction outcomes
 * are logged. A failed transaction also opens a MessageBox in its default OK/Cancel mode with no
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using Store;

public class PurchaseEvent : MonoBehaviour, Store.IStoreDelegate
{
    void Awake()
    {
        GetComponent<StoreKit>().Delegate = this;
    }

    #region IStoreDelegate implementation

    public void OnStoreRequestSuccess(IEnumerable<StoreProduct> products)
    {
    }

    public void OnStoreRequestFailed(string error)
    {
    }

    public void OnStoreTransactionSuccess(string identifier)
    {
        Logger.Debug("Transaction success by {0}", identifier);
    }

    public void OnStoreTransactionFailed(string identifier)
    {
        Logger.Debug("Transaction failed by {0}", identifier);
        MessageBox.Open("错误", "购买失败，请重新购买");
    }

    public void OnStoreTransactionRestore(string identifier)
    {
        Logger.Debug("Transaction restored by {0}", identifier);
    }
    #endregion
}
