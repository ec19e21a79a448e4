/*
 * Parses a reply of the form "$WiredIn:{VERSION}/uid:{UNIQUE_ID}" into a version string and a
 * unique ID, returning a new Info on a match and null otherwise.
 */
using System;
using System.Net.NetworkInformation;

namespace Wired_In.model {
    public class Info : AbstractResponse {
        private string versionNumber, uniqueID;

        public string VersionNumber {
            get {
                return versionNumber;
            }

            set {
                versionNumber = value;
            }
        }

        public string UniqueID {
            get {
                return uniqueID;
            }

            set {
                uniqueID = value;
            }
        }

        public override AbstractResponse parse(string data) {
            if (data != null && data.StartsWith("$WiredIn:")) {
                //$WiredIn:{VERSION}/uid:{UNIQUE_ID}
                int i = data.IndexOf("/uid:");
                if(i>0) {
                    int j = data.IndexOf(':') + 1;
                    versionNumber = data.Substring(j, i - j);
                    // Takes everything after the "/uid:" tag except the final character; for
                    // "$WiredIn:1.2/uid:AB12;" i is 12 and j is 9, giving version "1.2" and ID
                    // "AB12".
                    uniqueID = data.Substring(i + 5, data.Length - 1 - (i + 5));
                    // The parsed values are also left in this instance's own fields.
                    return new Info {
                        versionNumber = this.versionNumber,
                        uniqueID = this.uniqueID
                    };
                }
            }

            return null;
        }
        public override String ToString() {
            return "Info: {Version:" + versionNumber + " UID:" + uniqueID + "}";
        }
    }
}
