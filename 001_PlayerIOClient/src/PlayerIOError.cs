/*
 * Exception types for failures the client library reports. PlayerIOError carries an ErrorCode
 * alongside the exception message, and PlayerIORegistrationError builds on it with four per-field
 * messages, so one catch of PlayerIOError also takes registration failures.
 */
using System;

namespace PlayerIOClient
{
    public class PlayerIOError : Exception
    {
        /// <summary>
        /// This has a private setter and is assigned only in the constructor, so the code is fixed
        /// once the error exists.
        /// </summary>
        public ErrorCode ErrorCode { get; private set; }

        public PlayerIOError(ErrorCode errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }
    }

    /// <summary>
    /// A registration error: the general error plus one message per rejected field (null when that field was fine).
    /// </summary>
    public class PlayerIORegistrationError : PlayerIOError
    {
        public string UsernameError { get; private set; }
        public string PasswordError { get; private set; }
        public string EmailError { get; private set; }
        public string CaptchaError { get; private set; }

        public PlayerIORegistrationError(ErrorCode errorCode, string message, string usernameError, string passwordError, string emailError, string captchaError)
            : base(errorCode, message)
        {
            UsernameError = usernameError;
            PasswordError = passwordError;
            EmailError = emailError;
            CaptchaError = captchaError;
        }
    }
}
