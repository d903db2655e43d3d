using UnityEngine;
using System.Collections.Generic;

namespace game
{
    /// <summary>
    /// The level: its stock of resources and the objects on the map.
    /// </summary>
    public class CLevelController : MonoBehaviour
    {
        public static CLevelController Instance;
        public ResourceList resources = new ResourceList();

        void Awake()
        {
            Instance = this;
        }

        public CUniversalObject getObjectByPlacePos(Point place)
        {
            foreach (CUniversalObject obj in FindObjectsOfType<CUniversalObject>())
            {
                if (obj.placePos == place)
                    return obj;
            }
            return null;
        }

        public void AddResource(ResourceList income)
        {
            foreach (KeyValuePair<Sprite, int> item in income)
            {
                resources.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Shows the income over the map; its plain form is a log line.
        /// </summary>
        public void showIncomeText(Sprite resource, int count, Vector3 position, bool is_income)
        {
            Debug.Log((is_income ? "+" : "-") + count + " " + resource.name);
        }
    }
}
