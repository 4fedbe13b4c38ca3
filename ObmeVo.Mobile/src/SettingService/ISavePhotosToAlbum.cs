namespace ObmeVo.Mobile.SettingService
{
    /// <summary>
    /// Saves a picture to the phone's album; each platform project registers its own.
    /// </summary>
    public interface ISavePhotosToAlbum
    {
        void SavePhotosWithStream(byte[] imageData);
    }
}
