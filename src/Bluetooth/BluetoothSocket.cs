/*
 * Provides a base wireless serial connection whose members do nothing or report defaults, so a
 * device-specific subclass must override them before anything reaches a device. The socket, name
 * and remembered flag are the only stored state. ToString reads the overridable members to build a
 * display label.
 */
using System;
using System.Net.Sockets;
using Telveren.Core;
namespace Telveren.Bluetooth
{
    public class BluetoothSocket
    {

        private Socket m_Socket=null;

        private string m_Name;

        private bool m_KnownAddress;

        public virtual System.Net.Sockets.Socket Socket
        {
            get { return m_Socket; }
            set{ m_Socket = value;}
        }

        public virtual string Name
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }
        public virtual void Connect()
        {
        }
        public virtual void Close()
        {
            
        }
        /// <summary>
        /// Returns zero bytes read and leaves the buffer untouched unless overridden.
        /// </summary>
        public virtual int Receive(byte[] buffer, int offset, int size)
        {
            return 0;
        }
        public virtual void Send(byte[] buffer, int offset, int size)
        {
            
        }
        public virtual bool Connected
        {
            get
            {
                return false;
            }
        }
        public virtual bool Compatible
        {
            get
            {
                return false;
            }
        }

        public override string ToString()
        {
            string ret = null;
            try
            {
                // Builds name, then the address in parentheses if any, then one suffix, where
                // Connected wins over KnownAddress. Example: Name "Scanner", Address "A1", not
                // connected, remembered gives "Scanner(A1) - " plus the translated "Gemerkt".
                ret =Name + (string.IsNullOrEmpty(Address) ? "" : "(" + Address + ")") + (Connected ? " - " + Globals.Translator._("Verbunden") : (KnownAddress ? " - " + Globals.Translator._("Gemerkt") : ""));

            }
            catch (Exception e)
            {
                // Any failure, for example from the translator or an overridden getter, is logged,
                // and the label becomes null instead of the exception propagating.
                Globals.Logger.LogException(e);
                ret = null;
            }

            return ret;
        }

        public virtual string Address
        {
            get { return ""; }
        }

        public virtual bool KnownAddress
        {
            get { return this.m_KnownAddress; }
            set { this.m_KnownAddress = value; }
        }
    }
}
