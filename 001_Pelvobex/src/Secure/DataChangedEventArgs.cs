/*
 * Carries a license string and a details text, both fixed at construction, plus a validity flag
 * and a VerifyException that stay false and null until a receiver of the event args sets them.
 */
using System;

namespace Pelvobex.Secure
{
    class DataChangedEventArgs
    {
        bool _licenseOK;
        string _license;
        string _details;
        VerifyException _exception;

        internal DataChangedEventArgs(string Data, string details)
        {
            _license = Data;
            _details = details;
        }

        internal string Details
        {
            get { return _details; }
        }

        internal string License
        {
            get { return _license; }
        }

        internal bool IsValid
        {
            get { return _licenseOK; }
            set { _licenseOK = value; }
        }

        internal VerifyException Exception
        {
            get { return _exception; }
            set { _exception = value; }
        }
    }
}
