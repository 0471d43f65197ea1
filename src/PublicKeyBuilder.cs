namespace OCD
{
    /// <summary>
    /// Puts the in-app billing public key together from its pieces, in the order given. The
    /// pieces are not part of this project, so there is nothing to assemble.
    /// </summary>
    class PublicKeyBuilder
    {
        /// <summary>
        /// Gives no key (null): purchases cannot be verified, so billing stays unpaid.
        /// </summary>
        public string CreateKey(int first, int second, int third, int fourth)
        {
            return null;
        }
    }
}
