/*
 * Singleton that owns the XACT engine, wave bank and sound bank, hands out cues by name, and plays
 * the music track and six preloaded impact sounds. LoadContent must run first: it opens the banks,
 * starts both categories silent and fills the impact array, and the other methods use what it
 * creates. Update then pumps the engine and copies the category volumes from GameData on each
 * call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace CatapultAttack_Win;

/// <summary>
/// Loads and plays the game's music and sound effects.
/// </summary>
public sealed class AudioData
{
    #region Singleton
    static AudioData g_instance = new AudioData();

    public static AudioData Instance
    {
        get { return g_instance; }
    }
    #endregion
    AudioEngine m_audioEngine;
    WaveBank m_waveBank;
    SoundBank m_soundBank;

    AudioCategory m_musicCategory;
    AudioCategory m_soundsCategory;

    Cue m_soundSong;
    /// <summary>
    /// Indexed as in LoadImpactSound: 0 stone, 1–3 wood variants, 4 ground, 5 metal.
    /// </summary>
    Cue[] m_soundImpacts = new Cue[6];

    private AudioData()
    {

    }
    public void LoadContent()
    {
        // Start the audio engine
        m_audioEngine = new AudioEngine("Content\\Audio\\xactProject.xgs");
        m_waveBank = new WaveBank(m_audioEngine, "Content\\Audio\\Wave Bank.xwb");
        m_soundBank = new SoundBank(m_audioEngine, "Content\\Audio\\Sound Bank.xsb");

        m_musicCategory = m_audioEngine.GetCategory("Music");
        m_soundsCategory = m_audioEngine.GetCategory("Sounds");
        // Silent until the first Update copies the saved volumes from GameData.
        m_musicCategory.SetVolume(0f);
        m_soundsCategory.SetVolume(0f);

        for(int i = 0; i < m_soundImpacts.Length; i++)
        {
            LoadImpactSound(i);
        }
    }

    void LoadImpactSound(int i_index)
    {
        string soundName = string.Empty;
        switch(i_index)
        {
            case 0:
                soundName = "impact_stone";
                break;
            case 1:
                soundName = "impact_wood";
                break;
            case 2:
                soundName = "impact_wood2";
                break;
            case 3:
                soundName = "impact_wood3";
                break;
            case 4:
                soundName = "impact_ground"; 
                break;
            case 5:
                soundName = "impact_metal";
                break;
        }
        m_soundImpacts[i_index] = Instance.GetCue(soundName);
    }
    
    public void Update()
    {
        m_audioEngine.Update();
        // GameData volumes are scaled by 0.01, so a stored 50 becomes 0.5.
        m_musicCategory.SetVolume((GameData.Instance.GetMusicVolume() * 0.01f));
        m_soundsCategory.SetVolume((GameData.Instance.GetSoundsVolume() * 0.01f));
    }

    public Cue GetCue(string i_name)
    {
        return m_soundBank.GetCue(i_name);
    }

    public void PlaySong(string i_name)
    {
        // A playing cue is stopped first; once it reports not playing, the old cue is disposed and
        // a fresh cue for i_name is started, so each call restarts the song from its beginning.
        if(m_soundSong == null)
            m_soundSong = GetCue(i_name);
        if(m_soundSong.IsPlaying) {
            m_soundSong.Stop(AudioStopOptions.Immediate);
        }

        if(!m_soundSong.IsPlaying) {
            m_soundSong.Dispose();
            m_soundSong = GetCue(i_name);
            m_soundSong.Play();
        }
    }
    public void PlayImpact(int i_index)
    {
        // A stopped cue is replaced with a fresh one from the sound bank before playing; a cue
        // still playing is left alone, so repeated impacts of one kind don't overlap.
        if(m_soundImpacts[i_index].IsStopped)
            LoadImpactSound(i_index);
        if(!m_soundImpacts[i_index].IsPlaying) {
            m_soundImpacts[i_index].Play();
        }
    }

}
