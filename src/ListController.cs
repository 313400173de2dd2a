/*
 * Rebuilds the level list. It removes the old entries, then adds one prefab per name and gives its
 * LevelButton that name's index, so choosing an entry selects files at that index.
 */
using TMPro;
using UnityEngine;

public class ListController : MonoBehaviour
{
    /// <summary>
    /// The Panel with a scroll view.
    /// </summary>
    public GameObject ContentPanel;
    public GameObject ListItemPrefab;
    public LevelDataStorer dataStorer;

    public void LoadItems(string[] names)
    {
        for (int i = 0; i < ContentPanel.transform.childCount; i++)
        {
            Destroy(ContentPanel.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < names.Length; i++)
        {
            GameObject item = Instantiate(ListItemPrefab);
            item.transform.GetChild(0).GetComponent<TMP_Text>().text = names[i];
            item.transform.SetParent(ContentPanel.transform);
            // Resets the scale after parenting, because SetParent keeps the world scale and can
            // change the local one.
            item.transform.localScale = Vector3.one;
            item.GetComponent<LevelButton>().id = i;
        }
    }
}
