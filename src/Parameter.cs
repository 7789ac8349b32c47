/*
 * Builds a fixed list of ODBC connection-string fragments, then runs each one through the
 * Encryption class, encrypting it with Endata and decrypting the result with Dedata. checkData
 * appends to the lists in place, so each call adds another full set.
 */
using System;
using System.Collections.Generic;
using Encryption;

namespace DockLibrary
{
    class Parameter
    {
        private List<string> inputData = new List<string>();
        private List<string> encodeData = new List<string>();
        private List<string> decodeData = new List<string>();

        public void checkData()
        {
            // input data
            inputData.Add("Driver={SQL Server}");
            inputData.Add("Server=dbhost.example");
            inputData.Add("Database=MinovioMobile");
            inputData.Add("UID=sa");
            inputData.Add("PWD=<password>");

            inputData.Add("Server=dbhost.example");
            inputData.Add("Database=Brims");
            inputData.Add("UID=sa");
            inputData.Add("PWD=<password>");

            inputData.Add("Driver={iSeries Access ODBC DRIVER}");

            inputData.Add("System=10.10.10.201");
            inputData.Add("System=10.10.10.202");

            inputData.Add("DSN=AS400");
            inputData.Add("UID=ASUSER");
            inputData.Add("PWD=<as400-password>");
            inputData.Add("Protocol=TCPIP");
            // end input data

            // encode data
            Encryption ecs = new Encryption();
            String error;
            foreach (String str in inputData)
            {
                // Both calls write to the same error variable, so only the Dedata error survives
                // each pass.
                String enStr = ecs.Endata(str, out error);
                String deStr = ecs.Dedata(enStr, out error);

                // The encrypted and round-tripped strings go in at the same index as their input,
                // keeping the three lists aligned.
                encodeData.Add(enStr);
                decodeData.Add(deStr);
            }
            // end encode data
        }
    }
}
