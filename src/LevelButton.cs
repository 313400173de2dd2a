/*
 * Makes this list entry's index the selected level.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public int id;
    public void SelectLvl()
    {
        GameObject.Find("Save").GetComponent<LevelDataStorer>().SelectLevel(id);
    }
}
