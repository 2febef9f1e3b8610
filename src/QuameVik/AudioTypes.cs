namespace QuameVik
{
    /// <summary>Tone file names, loaded by index 0..45; PlayRandomTone needs each group contiguous.</summary>
    public enum ToneType
    {
        gunshot0SMG1, gunshot0SMG2, gunshot0SMG3, gunshot0SMG4,
        gunshot1SNIPER1, gunshot1SNIPER2, gunshot1SNIPER3, gunshot1SNIPER4, gunshot1SNIPER5, gunshot1SNIPER6,
        gunshot2SHOTGUN1, gunshot2SHOTGUN2, gunshot2SHOTGUN3,
        gunshot3ARLMG1, gunshot3ARLMG2, gunshot3ARLMG3, gunshot3ARLMG4, gunshot3ARLMG5, gunshot3ARLMG6,
        gunshot4OTHER1, gunshot4OTHER2, gunshot4OTHER3, gunshot4OTHER4, gunshot4OTHER5, gunshot4OTHER6,
        gunshot5GATLIN,
        bulletwhiz1, bulletwhiz2, bulletwhiz3,
        bodyhit1, bodyhit2, bodyhit3,
        manyell1, manyell2, manyell3,
        ricochet1, ricochet2, ricochet3,
        ButtonClick, UIshow, collectGun, collectPowerUp, noammo, dead, boom, jump
    }

    /// <summary>Music file names, loaded by index 0..6; Max replays the current track.</summary>
    public enum MusicType { home1, home2, fight1, fight2, fight3, fight4, fight5, Max }
}
