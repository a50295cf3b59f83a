namespace Sync
{
    /// <summary>
    /// Keys of the per-user configuration file. The member name is the key text in the file.
    /// </summary>
    public enum ConfigurationKey
    {
        AllUptoDate,
        BackUp,
        CurrentAccount,
        DedupAccount,
        Device_ID_Ver,
        Enc_type,
        EncodedEncryptionKey,
        EncodedPassword,
        EncryptionKey,
        NoFileorKey,
        PNS,
        PasswordforProxy,
        ProxyPort,
        ProxyServer,
        ProxySettings,
        ProxyrequiresPassword,
        SPassword,
        SyncExplorerPath,
        UProfile_Desktop,
        UserIdforProxy
    }

    /// <summary>
    /// Values stored for ConfigurationKey.ProxySettings, and the text returned for a missing file or key.
    /// </summary>
    public enum ConfigurationValue
    {
        Manual,
        AutoDetect,
        NoFileorKey
    }
}
