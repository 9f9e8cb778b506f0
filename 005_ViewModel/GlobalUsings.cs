// Files import both Caliburn.Micro and Else.Base.Utils; the program's own service locator is meant.
global using IoC = Else.Base.Utils.IoC;
