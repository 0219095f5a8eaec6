/*
 * Stand-in for the maker's API server: starts it on http://127.0.0.1:5080 unless --urls says
 * otherwise.
 */
OdinApi.Servidor.Crear(args).Run();
