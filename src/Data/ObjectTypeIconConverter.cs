/*
 * Maps an integer object type code to the Font Awesome CSS classes for its icon; the conversion
 * only works in that direction.
 */
using System;
using AvalancheX.Data;
using BRATEREX.Enumerations;

namespace BRATEREX.WebClient.Views.BELSADEX.Data {
    internal sealed class ObjectTypeIconConverter : DataConverterBase<ObjectTypeIconConverter, int, string> {
        public override string ConvertSource(int source) {
            // The int is cast to ObjectType, and each full and Lite variant shares one icon; any
            // other value yields an empty class string.
            switch ((ObjectType)source) {
                case ObjectType.ContactCompany:
                case ObjectType.ContactCompanyLite:
                    return "fa-solid fa-house fa-fw";
                case ObjectType.ContactPerson:
                case ObjectType.ContactPersonLite:
                    return "fa-solid fa-user fa-fw";
                case ObjectType.SaleFlowDocument:
                    return "fa-solid fa-file-invoice fa-fw";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// The reverse conversion is not supported, so every call throws.
        /// </summary>
        public override int ConvertTarget(string target) {
            throw new NotSupportedException();
        }
    }
}
