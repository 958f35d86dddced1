namespace EvtaDor.Attributes
{
    #region enum Region

    /// <summary>
    /// Byte order choice; Big is the zero value and so the default.
    /// </summary>
    public enum EnumEndian
    {
        /// <summary>
        /// Radet hodnoty od nejvyssi
        /// </summary>
        Big = 0x00,
        /// <summary>
        /// Radit hodnoty od nejnizsi
        /// </summary>
        Little = 0x01,

    }


    #endregion enum

}
