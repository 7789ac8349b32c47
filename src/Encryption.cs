/*
 * Wraps Key's encryption and decryption, both with size 512, so that a failure comes back as an
 * error string and an empty result instead of an exception. DeMixData decrypts a ';'-separated
 * list one part at a time.
 */
using System;
using System.Collections.Generic;
using Encryption.Keys;

namespace DockLibrary
{
    class Encryption
    {
        public string Endata(string data, out string error)
        {
            error = null;
            string result = "";
            try
            {
                Key key = new Key();
                
                result = key.Encryption(512, data);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            return result;
        }


        public string Dedata(string data, out string error)
        {
            error = null;
            string result = "";
            try
            {
                Key key = new Key();
                result = key.Decryption(512, data);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            return result;
        }


        /// <summary>
        /// Drops the error, so an empty result is the only sign of failure.
        /// </summary>
        public string Dedata(string data)
        {
            string error = null;
            return Dedata(data, out error);
        }

        /// <summary>
        /// Each part is decrypted on its own and the parts are rejoined with ';' in their order. A
        /// part that fails becomes an empty slot, so three parts with a bad second one give "x;;z".
        /// </summary>
        public string DeMixData(string inData) {

            string sResult = "";
            string[] words = inData.Split(';');
            List<string> ListData = new List<string>();
            foreach (string wd in words)
            {
                string error;
                string outData = Dedata(wd, out error);
                ListData.Add(outData);
            }
            foreach (string d in ListData) {
                if (sResult.Length > 0) sResult += ";";
                sResult += d;
            }
            return sResult;
        }

    }
}
