/*
 * Drives three on/off toggles: sound, the world grid and tooltips. Each toggle flips a local flag,
 * shows or hides an X marker object, switches the affected system and writes the matching field on
 * globalsettings.me. Start calls each toggle once where its local flag differs from the stored
 * setting, so markers and systems match settings carried over from earlier. The toggle methods
 * read globalsettings.me, and the tooltip toggle also reads tooltip.thetooltip, so those instances
 * must exist whenever the UI calls them.
 */
using UnityEngine.UI;
using UnityEngine;

public class mute : MonoBehaviour {
    bool muted;
    bool gritactive;

    GameObject grid;

    public GameObject X_sound;
    public GameObject X_grit;

    public GameObject X_ttt;
    /// <summary>
    /// Unlike muted and gritactive, this starts true, so Start flips tooltips only when the stored
    /// setting is false.
    /// </summary>
    bool tttactive = true;

    void Start() {
        if (world.theWorld != null) {
            // grid stays null without world.theWorld; De_activateGrit then flips only the marker and the setting.
            grid = world.theWorld.grid;
        }

        if (globalsettings.me != null) {
            if (muted != globalsettings.me.muted) Un_mute();
        }

        if (globalsettings.me != null) {
            if (gritactive != globalsettings.me.grit) De_activateGrit();
        }

        if (globalsettings.me != null) {
            if (tttactive != globalsettings.me.tooltip) De_activateTooltip();
        }
    }

    public void Un_mute() {
        if (muted) {
            muted = false;
            X_sound.SetActive(false);
            AudioListener.volume = 1;
            globalsettings.me.muted = false;
        }
        else {
            muted = true;
            X_sound.SetActive(true);
            AudioListener.volume = 0;
            globalsettings.me.muted = true;
        }
    }

    public void De_activateGrit() {
        if (gritactive) {
            gritactive = false;
            // The X marker shows while the grid is hidden, the same sense as X_sound showing while
            // muted.
            X_grit.SetActive(true);
            if (grid != null) grid.SetActive(false);
            globalsettings.me.grit = false;
        }
        else {
            gritactive = true;
            X_grit.SetActive(false);
            if (grid != null) grid.SetActive(true);
            globalsettings.me.grit = true;
        }
    }

    public void De_activateTooltip() {
        if (tttactive) {
            tttactive = false;
            tooltip.thetooltip.globalenabled = false;
            X_ttt.SetActive(true);
            tooltip.thetooltip.Deactivate();
            globalsettings.me.tooltip = false;
        }
        else {
            tttactive = true;
            tooltip.thetooltip.globalenabled = true;
            X_ttt.SetActive(false);
            tooltip.thetooltip.Activate();
            globalsettings.me.tooltip = true;
        }
    }
}
