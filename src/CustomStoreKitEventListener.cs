/*
 * Holds a serialized target object for StoreKit events and has no behaviour yet.
 */
using UnityEngine;

public class CustomStoreKitEventListener : MonoBehaviour
{
	[SerializeField]
	private GameObject m_SendObj;
}
