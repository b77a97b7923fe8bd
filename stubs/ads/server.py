# Stand-in for the ad server (ads.example): serves this folder on 127.0.0.1 at the port given. It takes
# the path from the full URL that an HTTP proxy receives, so http_proxy=http://127.0.0.1:PORT points
# ads.example here. Usage: python3 stubs/ads/server.py PORT
import http.server, os, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


os.chdir(os.path.dirname(os.path.abspath(__file__)))
http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
