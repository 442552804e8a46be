/*
 * Declares the remote contract for capture bytes, a results string and password-based control
 * authorization.
 */
using System;
using System.Runtime.Remoting;
using Agilent.SA.Web;

namespace Agilent.SA.Web
{
    public interface IWebInstrument
    {
        byte[] GetCaptureBytes();
        byte[] GetCaptureBytes(IntPtr handle);
        string GetResults();
        bool AuthorizeSAControl(string pwd);
    }
}
