/*
 * Supplies a machine identifier for diagnostic reports, chosen once by the constructor flag. It is
 * either a readable description of the machine and user, or an MD5 digest of those same details.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Core.obdaVia.Contracts;

namespace miriNex.Setup.Diagnostic
{
    public class SetupMachineIdProvider : IObdaViaMachineIdProvider
    {
        private readonly bool _encryptMachineId;

        public SetupMachineIdProvider(bool encryptMachineId)
        {
            _encryptMachineId = encryptMachineId;
        }

        public string? Id
        {
            get
            {
                if (!_encryptMachineId)
                    return $"Machine Name: {Environment.MachineName}; User Name: {Environment.UserDomainName}\\{Environment.UserName}";

                // Hashes the machine name, user name and domain joined with no separators, in
                // UTF-8. The 16-byte digest becomes 32 lowercase hex characters through the x2
                // loop below.
                return Md5Hash(Environment.MachineName + Environment.UserName + Environment.UserDomainName);
            }
        }

        private string Md5Hash(string input)
        {
            var inputBytes = Encoding.UTF8.GetBytes(input);
            using var md5 = MD5.Create();
            var hash = md5.ComputeHash(inputBytes);
            var sb = new StringBuilder();

            for (var i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }
    }
}
