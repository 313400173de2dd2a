/*
 * Uploads a local level with its thumbnail through the LootLocker SDK and lists published levels
 * in pages of nine. Upload is a callback chain: create an asset candidate, attach the thumbnail,
 * attach the .level file, then mark the candidate complete, switching from the wait panel to a
 * success or error panel. Listing destroys the shown page, requests enough assets to reach the
 * asked page plus one, and fills a fresh page prefab's children with names, file URLs and ids.
 * Icons and author names then load asynchronously. Awake registers the instance in GlobalObjects
 * so other code can reach it.
 */
using ChromaCore.Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LootLocker.Requests;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Networking;

public class OnlineLevelManager : MonoBehaviour
{
    private void Awake()
    {
        GlobalObjects.onlineLevelManager = this;
    }
    [Header("Unity Objects")]
    [SerializeField] private GameObject levelUploadUI;
    [SerializeField] private GameObject waitUI;
    [SerializeField] private GameObject successUI;
    [SerializeField] private GameObject errorUI;
    [SerializeField] private GameObject pagePrefab;
    [SerializeField] private Transform ListObj;
    [SerializeField] private GameObject LeftArrow;
    [SerializeField] private GameObject RightArrow;

    /// <summary>
    /// Names both local files the upload reads, Levels/{levelName}.level and
    /// Levels/Thumbnails/{levelName}.png, and appears in the messages shown.
    /// </summary>
    public string levelName;
    public GameObject mainUI;

    public void CreateLevelAsset()
    {
        // On success the new candidate id starts the file uploads; any failure shows the error
        // panel.
        LootLockerSDKManager.CreatingAnAssetCandidate(levelName, (response) =>
        {
            if (response.success)
            {
                UploadLevelData(response.asset_candidate_id);
            }
            else
            {
                Debug.LogError($"Error creating asset candidate");
                ShowErrorMessage();
            }
        });
    }
    public void UploadLevelData(int levelID)
    {
        levelUploadUI.SetActive(false);
        waitUI.SetActive(true);
        // The thumbnail goes first as the primary thumbnail, and the level file is attached only
        // after it succeeds.
        string levelImagePath = Application.persistentDataPath + $"/Levels/Thumbnails/{levelName}.png";
        LootLocker.LootLockerEnums.FilePurpose purpose = LootLocker.LootLockerEnums.FilePurpose.primary_thumbnail;
        LootLockerSDKManager.AddingFilesToAssetCandidates(levelID, levelImagePath, $"{levelName}.png", purpose, (screenshotResponse) =>
        {
            if (screenshotResponse.success)
            {
                string levelFilePath = Application.persistentDataPath + $"/Levels/{levelName}.level";
                LootLocker.LootLockerEnums.FilePurpose levelPurpose = LootLocker.LootLockerEnums.FilePurpose.file;
                LootLockerSDKManager.AddingFilesToAssetCandidates(levelID, levelFilePath, $"{levelName}.level", levelPurpose, (levelResponse) =>
                {
                    if (levelResponse.success)
                    {
                        // Passing true marks the candidate as finished once both files are
                        // attached.
                        LootLockerSDKManager.UpdatingAnAssetCandidate(levelID, true, (updatedResponse) =>
                        {
                            if (updatedResponse.success)
                            {
                                Debug.Log($"Uploaded asset candidate\nID: {levelID}");
                                string fullpath = Application.persistentDataPath + $"/Levels/{levelName}.level";

                                FileInfo file = new FileInfo(fullpath);

                                waitUI.SetActive(false);
                                successUI.SetActive(true);
                                TMP_Text t = successUI.transform.GetChild(0).GetComponent<TMP_Text>();
                                // Integer division floors the size: a 2,500-byte file shows as
                                // 2KB.
                                t.text = $"Successfully uploaded '{levelName}'\nLevel size: {file.Length / 1024}KB.\nLevel ID: {levelID}";
                            }
                            else
                            {
                                Debug.LogError($"Error uploading asset candidate");
                                ShowErrorMessage();
                            }
                        });
                    }
                    else
                    {
                        Debug.LogError($"Error uploading asset candidate");
                        ShowErrorMessage();
                    }
                });
            }
            else
            {
                Debug.LogError($"Error uploading asset candidate");
                ShowErrorMessage();
            }
        });
    }
    public void OpenUploadLevelUI()
    {
        levelUploadUI.SetActive(true);
        mainUI.SetActive(true);
    }
    void ShowErrorMessage()
    {
        // Hides both upload panels so only the error remains.
        levelUploadUI.SetActive(false);
        waitUI.SetActive(false);
        errorUI.SetActive(true);
        TMP_Text t = errorUI.transform.GetChild(0).GetComponent<TMP_Text>();
        t.text = $"An error occurred while trying to upload '{levelName}'.";
    }

    /// <summary>
    /// Set as soon as a request is sent, before its response arrives, so next and previous step
    /// from the requested page.
    /// </summary>
    int currentPage;
    public void LoadNextPage()
    {
        UpdateLevelList(currentPage + 1);
    }
    public void LoadPreviousPage()
    {
        UpdateLevelList(currentPage - 1);
    }
    public void RefreshPage()
    {
        UpdateLevelList(currentPage);
    }
    public void UpdateLevelList(int page = 1)
    {
        // Pages from earlier requests are found by tag and removed before a new one is built.
        var arr = GameObject.FindGameObjectsWithTag("ListPages");
        for (int i = 0; i < arr.Length; i++)
        {
            Destroy(arr[i]);
        }
        if(page > 1) LeftArrow.SetActive(true);
        else LeftArrow.SetActive(false);
        // The right arrow stays hidden unless the response proves another page exists.
        RightArrow.SetActive(false);
        // The assets up to the asked page and one more are requested; the nine of the page are
        // shown, and one past them only serves as the signal that the next-page arrow should be
        // enabled.
        int first = (page - 1) * 9;
        // Page 1 requests 10 assets and shows indices 0 to 8; page 2 requests 19 and shows 9 to
        // 17.
        LootLockerSDKManager.GetAssetListWithCount(first + 10, (response) =>
        {
            if (!response.success)
            {
                Debug.LogError($"Error trying to load asset list");
                return;
            }
            // A page is built only on success, so a failed request leaves the list empty.
            GameObject newPage = Instantiate(pagePrefab);
            newPage.transform.SetParent(ListObj);
            newPage.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            newPage.GetComponent<RectTransform>().localScale = Vector3.one;

            // If fewer assets come back, the loop ends early and the unused children stay as in
            // the prefab.
            for (int i = first; i < response.assets.Length; i++)
            {
                // Index first + 9 is the tenth asset from the page's start. Seeing it means another
                // page exists, and the loop stops so only nine prefab children are used.
                if(i == first + 9)
                {
                    RightArrow.SetActive(true);
                    break;
                }

                // Child i - first is the slot on this page, so the prefab needs at least nine
                // children.
                GameObject levelEntry = newPage.transform.GetChild(i - first).gameObject;
                levelEntry.SetActive(true);

                LevelEntryData data = levelEntry.GetComponent<LevelEntryData>();
                data.levelName = response.assets[i].name;
                LootLockerFile[] files = response.assets[i].files;
                // The first file is loaded as the icon and the second is kept as the download URL.
                // Appending an empty string turns a null URL into an empty one.
                StartCoroutine(LoadLevelIcon(files[0].url + "", data.levelIcon));
                data.fileURL = files[1].url + "";
                data.levelId = response.assets[i].id;
                ulong[] playerIDs = { (ulong)response.assets[i].asset_candidate.created_by_player_id };
                // The author name may arrive after UpdateItem has already run, so the text is also
                // set directly when the lookup returns.
                LootLockerSDKManager.LookupPlayerNamesByPlayerIds(playerIDs, (namesResponse) =>
                {
                    if (namesResponse.success)
                    {
                        // Only the first returned name is used, matching the single id sent.
                        data.author = namesResponse.players[0].name;
                        data.authorText.text = namesResponse.players[0].name;                        
                    }
                    else
                    {
                        Debug.LogError($"Could not get player name");
                    }
                });

                data.UpdateItem();
            }
        });  
        currentPage = page;
    }
    IEnumerator LoadLevelIcon(string imageURL, Image levelImage)
    {
        using UnityWebRequest www = UnityWebRequestTexture.GetTexture(imageURL);
        yield return www.SendWebRequest();
        // A failed request is logged and leaves the image's current sprite in place.
        if (www.error != null)
        {
            Debug.LogError("Could not load level icon\n" + www.error);
            yield break;
        }
        Texture2D loadedImage = DownloadHandlerTexture.GetContent(www);

        // The sprite spans the whole texture, with its pivot at the bottom-left corner.
        levelImage.sprite = Sprite.Create(loadedImage, new Rect(0, 0, loadedImage.width, loadedImage.height), Vector2.zero);
    }

    public static void DeleteLevel(int id)
    {

    }
}
