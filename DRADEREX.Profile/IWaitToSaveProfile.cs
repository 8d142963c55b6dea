namespace DRADEREX.Profile
{
    ///<summary>
    ///Interface for objects that are controlling saving
    ///</summary>
    public interface IWaitToSaveProfile
    {
        ///<summary>
        ///Initiate a save on the object 
        ///</summary>
        void Save();
    }
}
