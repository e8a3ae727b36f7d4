// Sixteen files of the app name the application class TelleLioApp, its earlier name; it is BookItApp.
global using TelleLioApp = TelleLio.AndroidAdmin.BookItApp;
