// IValidator, ValidationResult and ValidationFailure are in Else.Base.Validation and in FluentValidation: the validators mean FluentValidation's.
global using IValidator = FluentValidation.IValidator;
global using ValidationResult = FluentValidation.Results.ValidationResult;
global using ValidationFailure = FluentValidation.Results.ValidationFailure;
