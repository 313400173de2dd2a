/*
 * Asset holding the status text and small image that DiscordController copies into a Discord
 * activity for one scene.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DiscordActivityTemplate", menuName = "ChromaCore/DiscordActivityTemplate")]
public class DiscordActivityTemplate : ScriptableObject
{
    public string state;
    public string details;
    public string smallImage;
    
    public string smallText;
}
