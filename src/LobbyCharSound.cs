/*
 * Plays a table-listed sound for an integer index after GetVoiceSound may adjust that index, and
 * keeps the last AudioSource so the next sound can stop it.
 */
using UnityEngine;
using Table;
using Core.Utils;

public class LobbyCharSound : MonoBehaviour {

    private AudioSource source = null;

    private void OnAnimSound(int index) {
        bool bStopSkip = false;
        // GetVoiceSound may replace the index through ref; a true result keeps the previous sound
        // playing.
        bStopSkip = GameManager.Inst.GetVoiceSound( ref index );

        if (Singleton<Manager>.Inst.Data.pSound.Items.ContainsKey(index)) {
            if (source != null && !bStopSkip) source.Stop();

            Table.Sheet.Sound.Item sound = Singleton<Manager>.Inst.Data.pSound.Items[index];
            // Sounds with IsSpeed 0 play at normal pitch; all others follow the current game
            // speed.
            float speed = sound.IsSpeed == 0 ? 1.0f : Global.Manager.UI.Data.GameSpeed.GetCurrentSpeed();

            source = NGUITools.PlaySound(Global.Manager.Resource.LoadAudioClip(index), 1.0f, speed);
        }
    }
}
