/*
 * Shows a Discord rich-presence activity chosen per scene from the activities array. Start keeps
 * one controller alive across scene loads and creates the SDK client only if a Discord process is
 * running. It then posts activities[0] and, on each later scene load, posts the entry whose index
 * is the scene's build index. SetStatus is static and finds the controller by tag, so any script
 * can post an activity once discord is set. Update pumps SDK callbacks every frame, and quitting
 * disposes the client.
 */
using System;
using Discord;
using UnityEngine;
using UnityEngine.SceneManagement;
using ChromaCore.Settings;

public class DiscordController : MonoBehaviour
{
    //Discord application id (placeholder).
    const long DiscordApplicationId = 0;

    public Discord.Discord discord;
    public DiscordActivityTemplate[] activities;

    void Start()
    {
        //Prevent duplicate controllers.
        if (GameObject.FindGameObjectsWithTag("DiscordController").Length < 2)
        {

            // With two or more tagged controllers present, the newer one skips all setup, so only
            // the first keeps the client and survives loads.
            DontDestroyOnLoad(gameObject);

            if (DiscordRunning())
            {
                discord = new Discord.Discord(DiscordApplicationId, (System.UInt64)Discord.CreateFlags.Default);

                discord?.SetLogHook(LogLevel.Debug, DiscordLogErrors);

                // activities needs at least one entry, since index 0 is read for the first status.
                var activity = new Discord.Activity{
                    State = activities[0].state,
                    Details = activities[0].details,
                    Timestamps ={
                        Start = DateTimeOffset.Now.ToUnixTimeMilliseconds()
                    },
                    Assets ={
                        LargeImage = "icon",
                        LargeText = "Playing ChromaCore", 
                        SmallImage = activities[0].smallImage,
                        SmallText = activities[0].smallText
                    },
                };

                SetStatus(activity);

                // Subscribed only when a client was created, so scene changes are handled only
                // while Discord was running at start.
                SceneManager.sceneLoaded += OnSceneChange;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    public void OnSceneChange(Scene scene, LoadSceneMode mode){
        

        int sceneIndex = scene.buildIndex;

        // Example: with 3 templates, build indexes 0 to 2 post a status, while index 3 logs the
        // error and leaves the previous status in place.
        if(sceneIndex < activities.Length){
            var activity = new Discord.Activity
            {
                State = activities[sceneIndex].state,
                Details = activities[sceneIndex].details,
                Timestamps =
                {
                    Start = DateTimeOffset.Now.ToUnixTimeMilliseconds()
                },
                Assets =
                {
                    LargeImage = "icon",
                    LargeText = "Playing ChromaCore",
                    SmallImage = activities[sceneIndex].smallImage,
                    SmallText = activities[sceneIndex].smallText
                }
            };
            SetStatus(activity);
        }
        else{
            Debug.LogError("Scene index is greater than the lenght of activities!");
        }
    }

    //Gets discord controller's discord instance to update activity.
    public static void SetStatus(Discord.Activity activity){
        // Both the tagged object and its discord field must exist; otherwise the call does
        // nothing, as when Discord was not running at start.
        if(GameObject.FindGameObjectWithTag("DiscordController") && GameObject.FindGameObjectWithTag("DiscordController").GetComponent<DiscordController>().discord != null)
        {
            Discord.Discord discord = GameObject.FindGameObjectWithTag("DiscordController").GetComponent<DiscordController>().discord;

            var activityManager = discord?.GetActivityManager();

            activityManager.UpdateActivity(activity, (res) =>
            {
                // The update result is logged only in debug mode.
                if(SettingLoader.debugMode){
                    if (res == Discord.Result.Ok)
                        Debug.Log($"Discord status set successfully!");
                    else
                        Debug.LogError("Error trying to set discord status!");
                }
                
            });
        }
    }

    public void DiscordLogErrors(Discord.LogLevel level, string message){
        Debug.Log(string.Format("Discord:{0} - {1}", level.ToString(), message));
    }

    //Discord sdk needs to be updated 60 times per second to be avaliable,
    //this does that.
    void Update() => discord?.RunCallbacks();
    /// <summary>
    /// Releases the SDK client when the game closes.
    /// </summary>
    void OnApplicationQuit() => discord?.Dispose();

    bool DiscordRunning(){
        // Only a process named exactly Discord counts as running.
        if(System.Diagnostics.Process.GetProcessesByName("Discord").Length > 0)
            return true;
        return false;
    }

}   
