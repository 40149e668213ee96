/*
 * Options menu with entries for music volume, sounds volume and Back. Selecting a volume entry
 * raises it by 10, wrapping above 100 to 0, writes it to GameData and rebuilds both labels from
 * the values GameData returns. Leaving the screen through Back or cancel requests a save for that
 * player.
 */
using System;
using Microsoft.Xna.Framework;

namespace CatapultAttack_Win
{
    class OptionsMenuScreen : MenuScreen
    {
        private MenuEntry musicVolumeMenuEntry;
        private MenuEntry soundsVolumeMenuEntry;

        private int m_sounds_volume = 100;
        private int m_music_volume = 100;

        public OptionsMenuScreen()
            : base( "Options" )
        {
            // Created blank because SetMenuEntryText fills in their text and needs both to exist
            // before it runs.
            musicVolumeMenuEntry = new MenuEntry( string.Empty );
            soundsVolumeMenuEntry = new MenuEntry( string.Empty );

            SetMenuEntryText();

            MenuEntry backMenuEntry = new MenuEntry( "Back" );

            musicVolumeMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>( musicVolumeMenuEntrySelected );
            soundsVolumeMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>( soundsVolumeMenuEntrySelected );
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add( musicVolumeMenuEntry );
            MenuEntries.Add( soundsVolumeMenuEntry );
            MenuEntries.Add( backMenuEntry );
        }

        void SetMenuEntryText()
        {
            m_music_volume = GameData.Instance.GetMusicVolume();
            m_sounds_volume = GameData.Instance.GetSoundsVolume();

            musicVolumeMenuEntry.Text = "Music Volume: " + m_music_volume;
            soundsVolumeMenuEntry.Text = "Sounds Volume: " + m_sounds_volume;
        }

        void musicVolumeMenuEntrySelected( object sender, PlayerIndexEventArgs e )
        {
            // Steps of 10 that wrap: 90 gives 100, while 100 gives 110 and so becomes 0.
            m_music_volume += 10;
            if( m_music_volume > 100 )
            {
                m_music_volume = 0;
            }
            GameData.Instance.SetMusicVolume( m_music_volume );

            // Reloads both volumes from GameData, so each label shows whatever GameData stored.
            SetMenuEntryText();
        }

        void soundsVolumeMenuEntrySelected( object sender, PlayerIndexEventArgs e )
        {
            m_sounds_volume += 10;
            if( m_sounds_volume > 100 )
            {
                m_sounds_volume = 0;
            }
            GameData.Instance.SetSoundsVolume( m_sounds_volume );

            SetMenuEntryText();
        }

        protected override void OnCancel( PlayerIndex playerIndex )
        {
            // The base cancel runs first, then a save is requested for the player who left the
            // screen.
            base.OnCancel( playerIndex );
            GameData.Instance.RequestSave( playerIndex );
        }

    }
}
