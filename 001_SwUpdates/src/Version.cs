/*
 * Holds a three-part version number whose parts are nullable, so an unset or failed parse can be
 * told apart from 0.0.0. It converts to and from dotted text, with "null" as the text of an
 * invalid version, and compares two versions part by part. Validity requires all three parts.
 */
using System;

namespace SwUpdates
{
	public class Version
	{
		public Version(int major, int minor, int revision)
		{
			this.major = major;
			this.minor = minor;
			this.revision = revision;
		}

		public Version()
		{
			this.major = null;
			this.minor = null;
			this.revision = null;
		}

		/// <summary>
		/// A string that does not parse leaves all parts null instead of throwing.
		/// </summary>
		public Version(string verstionString)
		{
			FromString(verstionString);
		}

		/// <summary>
		/// Gives "major.minor.revision", for example "1.4.2", or "null" when any part is missing.
		/// </summary>
		public override string ToString()
		{
			if (isValid())
			{
				return this.major.ToString() + "." + this.minor.ToString() + "." + this.revision.ToString();
			}

			return "null";
		}

		public bool FromString(string versionString)
		{
			string[] v = versionString.Replace("\"", "").Split('.');

			try 
			{
				this.major = Convert.ToInt32(v[0]);
				this.minor = Convert.ToInt32(v[1]);
				this.revision = Convert.ToInt32(v[2]);

				return true;
			}
			catch
			{
				this.major = null;
				this.minor = null;
				this.revision = null;
				return false;
			}
		}

        /// <summary>
        /// The getter returns 0 whenever any part is missing, not only this one.
        /// </summary>
        public int Major
		{
            get
			{
                if (this.isValid())
				{
                    return (int)this.major;
				}

                return 0;
			}
            set
			{
                this.major = value;
			}

		}

        public int Minor
        {
            get
            {
                if (this.isValid())
                {
                    return (int)this.minor;
                }

                return 0;
            }
            set
            {
                this.minor = value;
            }

        }

        public int Revision
        {
            get
            {
                if (this.isValid())
                {
                    return (int)this.revision;
                }

                return 0;
            }
            set
            {
                this.revision = value;
            }

        }

        /// <summary>
        /// A version counts as valid only when all three parts are set.
        /// </summary>
        public bool isValid()
		{
            if (this.major == null)
			{
                return false;
			}

            if (this.minor == null)
            {
                return false;
            }

            if (this.revision == null)
            {
                return false;
            }

            return true;
		}

        /// <summary>
        /// Compares major, then minor, then revision. For example, 1.4.0 against 1.3.9 returns true
        /// at the minor step. Null parts here make each comparison false, and an invalid argument
        /// reads as 0.0.0.
        /// </summary>
        public bool isGreater(Version versionCheck)
        {
			if(this.major > versionCheck.Major)
            {
                return true;
            }

			if(this.major < versionCheck.Major)
            {
                return false;
            }

            if (this.minor > versionCheck.Minor)
            {
                return true;
            }

            if (this.minor < versionCheck.Minor)
            {
                return false;
            }

            if (this.revision > versionCheck.Revision)
            {
                return true;
            }

            if (this.revision < versionCheck.Revision)
            {
                return false;
            }

            // They are exactly equal, so cannot be greater
            return false;
        }

        /// <summary>
        /// Null means unset, either from the default constructor or after a failed FromString.
        /// </summary>
        private int? major;
        private int? minor;
        private int? revision;
    }
}
