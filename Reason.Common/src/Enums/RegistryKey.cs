using Reason.Common.Attributes;

namespace Reason.Common.Enums
{
    /// <summary>
    /// Names are kept as text, so renaming a member loses the value already stored under the old
    /// name.
    /// </summary>
    public enum RegistryKey
    {
        /// <summary>
        /// Registered as Organization
        /// </summary>
        IsOrganization,

        /// <summary>
        /// Registered organization name
        /// </summary>
        RegisteredOrganization,

        /// <summary>
        /// Email id, registered using serial key
        /// </summary>
        RegisteredEmail,

        /// <summary>
        /// Name on serial key
        /// </summary>
        RegisteredUserName,

        /// <summary>
        /// Serial key
        /// </summary>
        RegisteredKey,

        /// <summary>
        /// Currents system date and time when Reason got installed
        /// </summary>
        InstallationDate,

        /// <summary>
        /// Weather the current instance of Reason is demo or not
        /// </summary>
        IsDemoVersion,
    }
}
