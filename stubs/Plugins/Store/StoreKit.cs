// In-app store plug-in stand-in (namespace Store): IStoreDelegate, StoreProduct and StoreKit. Nothing is ever charged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
    /// <summary>Receives the store's answers.</summary>
    public interface IStoreDelegate
    {
        void OnStoreRequestSuccess(IEnumerable<StoreProduct> products);
        void OnStoreRequestFailed(string error);
        void OnStoreTransactionSuccess(string identifier);
        void OnStoreTransactionFailed(string identifier);
        void OnStoreTransactionRestore(string identifier);
    }

    /// <summary>A product as the store describes it.</summary>
    public class StoreProduct { }

    /// <summary>
    /// The store component. Purchase answers on a later frame through Delegate, always unpaid
    /// (OnStoreTransactionFailed).
    /// </summary>
    public class StoreKit : MonoBehaviour
    {
        /// <summary>The last StoreKit awoken in the scene.</summary>
        public static StoreKit Instance { get; private set; }

        /// <summary>Receives the answers.</summary>
        public IStoreDelegate Delegate { get; set; }

        readonly List<KeyValuePair<string, int>> m_pending = new List<KeyValuePair<string, int>>();

        void Awake() { Instance = this; }

        void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        /// <summary>Asks the store to buy a product; the answer comes on a later frame.</summary>
        public void Purchase(string productId)
        {
            m_pending.Add(new KeyValuePair<string, int>(productId, Time.frameCount));
        }

        void Update()
        {
            if (m_pending.Count == 0) return;
            int frame = Time.frameCount;
            List<KeyValuePair<string, int>> due = m_pending.FindAll(p => p.Value < frame);
            m_pending.RemoveAll(p => p.Value < frame);
            foreach (KeyValuePair<string, int> p in due) Answer(p.Key);
        }

        void Answer(string productId)
        {
            if (Delegate == null)
            {
                Debug.LogWarning("StoreKit: no Delegate to answer the purchase of " + productId);
                return;
            }
            try
            {
                Delegate.OnStoreTransactionFailed(productId);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
