/*
 * Validation contract whose flag lets callers ask for a deep or a shallow check of nested objects.
 */
namespace CaldeLor.Core.Mapping.DTO.Model {
    public interface IValidate {
        void Validate();
        void Validate(bool deepValidate);
    }
}
